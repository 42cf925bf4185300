// Stand-in for the device maker's trace interface: the trace entry and the trace/message kinds the IDE reads.
namespace TraceInterface
{
    /// <summary>One executed statement reported by the device.</summary>
    public class CDbgTraceInformation
    {
        /// <summary>1-based script row and column of the statement.</summary>
        public int row, col;
        /// <summary>The statement text; for setBuffer, send and receive the data "&lt;name = b1,b2,...&gt;" (decimal bytes), else null.</summary>
        public string ScriptSide, TraceSide;
    }

    /// <summary>How the IDE polls the trace.</summary>
    public enum TraceType { None = 0, Single = 1, Continous = 2 }

    /// <summary>Kinds of trace lines in the editor's debug column.</summary>
    public enum messageType { noError, ifError, BufferFreeError }
}
