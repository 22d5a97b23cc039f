/*
 * Stand-in for Revit's UI and application API (Autodesk.Revit.UI, .ApplicationServices, .Attributes,
 * .Exceptions), not Revit: the objects that Revit hands to an external command, with settable
 * properties so a caller can play Revit's part. TaskDialog writes to standard output.
 */
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; set; }

        public ApplicationServices.Application Application { get; set; }

        public IntPtr MainWindowHandle { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public UIApplication Application { get; set; }
    }

    public static class TaskDialog
    {
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine(title);
            Console.WriteLine(mainInstruction);
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        English_USA,
        Spanish
    }

    public class Application
    {
        public LanguageType Language { get; set; }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Manual
    }

    public enum RegenerationOption
    {
        Manual
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option)
        {
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : Exception
    {
    }
}
