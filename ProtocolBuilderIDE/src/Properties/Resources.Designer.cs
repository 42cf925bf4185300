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
                if (object.ReferenceEquals(Resources.resourceMan, null))
                {
                    global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("ProtocolBuilderIDE.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = resourceManager;
                }
                return Resources.resourceMan;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }
        internal static global::System.Drawing.Bitmap AppOption
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("AppOption", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap backward0_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("backward0_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap bookmark__plus
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("bookmark--plus", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap box
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("box", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap build
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("build", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap BuildScript
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("BuildScript", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap BuildScript1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("BuildScript1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap BuildSettings
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("BuildSettings", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap BuildSettings1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("BuildSettings1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap button2_Image
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("button2.Image", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap bye
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("bye", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap class_libraries
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("class_libraries", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap clear
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("clear", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap collapse
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("collapse", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap Command
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("Command", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap connect
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("connect", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugBreak
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugBreak", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugClearBreakpoints
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugClearBreakpoints", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugRun
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugRun", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugRun1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugRun1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStart
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugStart", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStart1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugStart1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStepOver
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugStepOver", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugStop
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugStop", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugToggleBreakpoint
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugToggleBreakpoint", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DebugToggleBreakpoint1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DebugToggleBreakpoint1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap delete_12x12
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("delete_12x12", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap DownArrow
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("DownArrow", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap edit_padding_top
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("edit-padding-top", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditCopy
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditCopy", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditCut
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditCut", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditDelete
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditDelete", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditDelete1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditDelete1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap editor
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("editor", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditPaste
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditPaste", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap EditUndo
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("EditUndo", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap exec
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("exec", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap expand
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("expand", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap ExpandAll
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("ExpandAll", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FileNew
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FileNew", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FileOpen
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FileOpen", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FileSave
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FileSave", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FillDownHS
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FillDownHS", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FindHS
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FindHS", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap FormRunHS
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("FormRunHS", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap forward_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("forward_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap GoToEnd
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("GoToEnd", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap GoToTop
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("GoToTop", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap gotowizard
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("gotowizard", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap gotowizard2
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("gotowizard2", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap Information
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("Information", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap dortazo
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("dortazo", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap dortazo1
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("dortazo1", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap layer__minus
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("layer--minus", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap layer__plus
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("layer--plus", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap lightning
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("lightning", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap logoklein
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("logoklein", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap lol
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("lol", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap multiTrace
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("multiTrace", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap network
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("network", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap Properties
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("Properties", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap property
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("property", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap propertyTab
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("propertyTab", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap redo_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("redo_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap redo_16x161
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("redo_16x161", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap refresh
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("refresh", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap RightHoverKRBBlue
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("RightHoverKRBBlue", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap rolleyes
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("rolleyes", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap sad_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("sad_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap script
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("script", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap settings
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("settings", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap singleTrace
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("singleTrace", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap smile_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("smile_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap Stop
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("Stop", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap stoptrace
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("stoptrace", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap TabHover
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("TabHover", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap toolStripButton5_Image
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("toolStripButton5.Image", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap trace
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("trace", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap undo_16x16
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("undo_16x16", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap unsure
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("unsure", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap UpArrow
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("UpArrow", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap wizardSmall
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("wizardSmall", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal static global::System.Drawing.Bitmap ZoomHS
        {
            get
            {
                object obj2 = Resources.ResourceManager.GetObject("ZoomHS", Resources.resourceCulture);
                return (global::System.Drawing.Bitmap)obj2;
            }
        }
        internal Resources()
        {
        }
    }
}
