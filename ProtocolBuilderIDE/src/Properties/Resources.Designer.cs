using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
namespace ProtocolBuilderIDE.Properties
{
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("ProtocolBuilderIDE.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        internal static global::System.Drawing.Bitmap AppOption
        {
            get
            {
                object obj = ResourceManager.GetObject("AppOption", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap backward0_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("backward0_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap bookmark__plus
        {
            get
            {
                object obj = ResourceManager.GetObject("bookmark--plus", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap box
        {
            get
            {
                object obj = ResourceManager.GetObject("box", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap build
        {
            get
            {
                object obj = ResourceManager.GetObject("build", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap BuildScript
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildScript", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap BuildScript1
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildScript1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap BuildSettings
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildSettings", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap BuildSettings1
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildSettings1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap button2_Image
        {
            get
            {
                object obj = ResourceManager.GetObject("button2.Image", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap bye
        {
            get
            {
                object obj = ResourceManager.GetObject("bye", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap class_libraries
        {
            get
            {
                object obj = ResourceManager.GetObject("class_libraries", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap clear
        {
            get
            {
                object obj = ResourceManager.GetObject("clear", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap collapse
        {
            get
            {
                object obj = ResourceManager.GetObject("collapse", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap Command
        {
            get
            {
                object obj = ResourceManager.GetObject("Command", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap connect
        {
            get
            {
                object obj = ResourceManager.GetObject("connect", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugBreak
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugBreak", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugClearBreakpoints
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugClearBreakpoints", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugRun
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugRun", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugRun1
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugRun1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStart
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugStart", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStart1
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugStart1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStepOver
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugStepOver", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStop
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugStop", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugToggleBreakpoint
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugToggleBreakpoint", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DebugToggleBreakpoint1
        {
            get
            {
                object obj = ResourceManager.GetObject("DebugToggleBreakpoint1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap delete_12x12
        {
            get
            {
                object obj = ResourceManager.GetObject("delete_12x12", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap DownArrow
        {
            get
            {
                object obj = ResourceManager.GetObject("DownArrow", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap edit_padding_top
        {
            get
            {
                object obj = ResourceManager.GetObject("edit-padding-top", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditCopy
        {
            get
            {
                object obj = ResourceManager.GetObject("EditCopy", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditCut
        {
            get
            {
                object obj = ResourceManager.GetObject("EditCut", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditDelete
        {
            get
            {
                object obj = ResourceManager.GetObject("EditDelete", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditDelete1
        {
            get
            {
                object obj = ResourceManager.GetObject("EditDelete1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap editor
        {
            get
            {
                object obj = ResourceManager.GetObject("editor", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditPaste
        {
            get
            {
                object obj = ResourceManager.GetObject("EditPaste", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap EditUndo
        {
            get
            {
                object obj = ResourceManager.GetObject("EditUndo", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap exec
        {
            get
            {
                object obj = ResourceManager.GetObject("exec", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap expand
        {
            get
            {
                object obj = ResourceManager.GetObject("expand", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap ExpandAll
        {
            get
            {
                object obj = ResourceManager.GetObject("ExpandAll", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FileNew
        {
            get
            {
                object obj = ResourceManager.GetObject("FileNew", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FileOpen
        {
            get
            {
                object obj = ResourceManager.GetObject("FileOpen", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FileSave
        {
            get
            {
                object obj = ResourceManager.GetObject("FileSave", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FillDownHS
        {
            get
            {
                object obj = ResourceManager.GetObject("FillDownHS", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FindHS
        {
            get
            {
                object obj = ResourceManager.GetObject("FindHS", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap FormRunHS
        {
            get
            {
                object obj = ResourceManager.GetObject("FormRunHS", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap forward_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("forward_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap GoToEnd
        {
            get
            {
                object obj = ResourceManager.GetObject("GoToEnd", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap GoToTop
        {
            get
            {
                object obj = ResourceManager.GetObject("GoToTop", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap gotowizard
        {
            get
            {
                object obj = ResourceManager.GetObject("gotowizard", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap gotowizard2
        {
            get
            {
                object obj = ResourceManager.GetObject("gotowizard2", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap Information
        {
            get
            {
                object obj = ResourceManager.GetObject("Information", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap dortazo
        {
            get
            {
                object obj = ResourceManager.GetObject("dortazo", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap dortazo1
        {
            get
            {
                object obj = ResourceManager.GetObject("dortazo1", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap layer__minus
        {
            get
            {
                object obj = ResourceManager.GetObject("layer--minus", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap layer__plus
        {
            get
            {
                object obj = ResourceManager.GetObject("layer--plus", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap lightning
        {
            get
            {
                object obj = ResourceManager.GetObject("lightning", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap logoklein
        {
            get
            {
                object obj = ResourceManager.GetObject("logoklein", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap lol
        {
            get
            {
                object obj = ResourceManager.GetObject("lol", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap multiTrace
        {
            get
            {
                object obj = ResourceManager.GetObject("multiTrace", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap network
        {
            get
            {
                object obj = ResourceManager.GetObject("network", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap Properties
        {
            get
            {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap property
        {
            get
            {
                object obj = ResourceManager.GetObject("property", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap propertyTab
        {
            get
            {
                object obj = ResourceManager.GetObject("propertyTab", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap redo_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("redo_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap redo_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("redo_16x161", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap refresh
        {
            get
            {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap RightHoverKRBBlue
        {
            get
            {
                object obj = ResourceManager.GetObject("RightHoverKRBBlue", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap rolleyes
        {
            get
            {
                object obj = ResourceManager.GetObject("rolleyes", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap sad_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("sad_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap script
        {
            get
            {
                object obj = ResourceManager.GetObject("script", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap settings
        {
            get
            {
                object obj = ResourceManager.GetObject("settings", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap singleTrace
        {
            get
            {
                object obj = ResourceManager.GetObject("singleTrace", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap smile_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("smile_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap Stop
        {
            get
            {
                object obj = ResourceManager.GetObject("Stop", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap stoptrace
        {
            get
            {
                object obj = ResourceManager.GetObject("stoptrace", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap TabHover
        {
            get
            {
                object obj = ResourceManager.GetObject("TabHover", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap toolStripButton5_Image
        {
            get
            {
                object obj = ResourceManager.GetObject("toolStripButton5.Image", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap trace
        {
            get
            {
                object obj = ResourceManager.GetObject("trace", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap undo_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("undo_16x16", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap unsure
        {
            get
            {
                object obj = ResourceManager.GetObject("unsure", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap UpArrow
        {
            get
            {
                object obj = ResourceManager.GetObject("UpArrow", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap wizardSmall
        {
            get
            {
                object obj = ResourceManager.GetObject("wizardSmall", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal static global::System.Drawing.Bitmap ZoomHS
        {
            get
            {
                object obj = ResourceManager.GetObject("ZoomHS", resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
        internal Resources()
        {
        }
    }
}
