using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using ManagedScriptCompiler;
using ScriptDbg;
using TraceInterface;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>The script compiler stand-in and the simulated device behind ScriptDebugger.</summary>
    public class DeviceTests : IDisposable
    {
        // Two Modbus commands to slave 1: write 0x1234,0x5678 (0x10), read them back (0x03), and
        // a read whose CRC is broken (last byte 0x0C), so the slave stays silent.
        const string Script =
@"SECTION_CONFIG;
decl(w1,buffer);
decl(a1,buffer);
decl(q1,buffer);
decl(r1,buffer);
decl(q2,buffer);
decl(r2,buffer);
setSerial(1,38400,even,1);
setTimeout(5);
setWaitTime(10);
SECTION_INIT;
    setBuffer(w1,0x01,0x10,0x00,0x00,0x00,0x02,0x04,0x12,0x34,0x56,0x78,0x88,0x9B);
    setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0B);
    setBuffer(q2,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0C);
SECTION_RUN;
    send(w1);
    receive(a1,8);
    ifExprError(a1,CRC16) Jump(ERR_1);
    send(q1);
    receive(r1,9);
    ifExprError(r1,CRC16) Jump(ERR_1);
    storeMem(r1,3,0x0000,4);
    send(q2);
    receive(r2,9);
    ifExprError(r2,CRC16) Jump(ERR_1);
    storeMem(r2,3,0x0002,4);
SECTION_ERROR;
    label(ERR_1);
    incCounter(0x0101);
SECTION_FATAL;
    incCounter(0x0102);
";
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "DeviceTests" + Guid.NewGuid().ToString("N"));
        readonly ScriptDebugger m_debugger = new ScriptDebugger();

        public DeviceTests()
        {
            // The statement list is the app's embedded settings/config.xml.
            Assert.NotNull(typeof(PBScriptEditor).Assembly);
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            m_debugger.RemoveConnection();
            Directory.Delete(m_dir, true);
        }

        /// <summary>Writes the script, compiles it; returns the error count and the messages.</summary>
        int Compile(string text, out List<string> messages)
        {
            File.WriteAllText(Path.Combine(m_dir, "t.pbs"), text);
            var compiler = new CManagedCompiler();
            int errors = compiler.compileScript(Path.Combine(m_dir, "t.pbs"), 2);
            messages = new List<string>();
            for (string m = compiler.nextMessage; m != ""; m = compiler.nextMessage) messages.Add(m);
            return errors;
        }

        /// <summary>The editor's reading (_collectMessages): "line,col" between the first [ and ], the kind between the first ( and ).</summary>
        static string EditorReading(string message)
        {
            string pos = message.Substring(message.IndexOf('[') + 1, message.IndexOf(']') - message.IndexOf('[') - 1);
            string[] lc = pos.Split(',');
            string kind = message.Substring(message.IndexOf('(') + 1, message.IndexOf(')') - message.IndexOf('(') - 1);
            return Convert.ToInt32(lc[0]) + "," + Convert.ToInt32(lc[1]) + " " + kind;
        }

        /// <summary>Builds the script and downloads it to the device on the first listed port.</summary>
        void Link()
        {
            string[] ports = SerialPort.GetPortNames();
            Assert.True(ports.Length > 0, "The device tests need a serial port listed by SerialPort.GetPortNames(); this machine lists none.");
            m_debugger.setComm(ports[0], 9600, 0, 0);
            List<string> messages;
            Assert.Equal(0, Compile(Script, out messages));
            Assert.True(m_debugger.setBinFile(Path.Combine(m_dir, "t.bin")));
        }

        /// <summary>Polls the trace until the ERROR section's counter has run twice (two cycles).</summary>
        List<CDbgTraceInformation> TraceOfTwoCycles()
        {
            var all = new List<CDbgTraceInformation>();
            for (int i = 0; i < 100 && all.Count(e => e.row == 29) < 2; i++)
            {
                Thread.Sleep(50);
                all.AddRange(m_debugger.getTrace() ?? new List<CDbgTraceInformation>());
            }
            return all;
        }

        [Fact]
        public void GoodScriptCompilesCleanAndWritesTheBin()
        {
            List<string> messages;
            Assert.Equal(0, Compile(Script, out messages));
            Assert.Empty(messages);
            string[] bin = File.ReadAllLines(Path.Combine(m_dir, "t.bin"));
            Assert.Equal("PBSBIN 1", bin[0]);
            Assert.Equal(32, bin.Length);
            Assert.Equal("18\t5\tifExprError(a1,CRC16) Jump(ERR_1);", bin[18]);
        }

        [Theory]
        [InlineData("send(q1);", "sendd(q1);", "19,5", "unknown statement 'sendd'")]
        [InlineData("send(q1);", "send(q9);", "19,10", "'q9' is not declared")]
        [InlineData("Jump(ERR_1);\n    storeMem(r1", "Jump(ERR_9);\n    storeMem(r1", "21,32", "jump target 'ERR_9' not found")]
        [InlineData("SECTION_ERROR;", "", "30,1", "SECTION_FATAL out of order: SECTION_ERROR expected")]
        [InlineData("storeMem(r2,3,0x0002,4);", "storeMem(r2,3,q1,4);", "26,19", "'q1' is a buffer, a word is expected")]
        public void EachFaultIsReportedAtItsPlaceAsTheEditorReadsIt(string good, string bad, string place, string text)
        {
            List<string> messages;
            Assert.Equal(1, Compile(Script.Replace("\r", "").Replace(good, bad), out messages));
            Assert.Equal("t.pbs [" + place + "] (ERROR) " + text, messages.Single());
            Assert.Equal(place + " ERROR", EditorReading(messages[0]));
            Assert.False(File.Exists(Path.Combine(m_dir, "t.bin")));
        }

        [Fact]
        public void SlaveStoresAndAnswersAndABadCrcRunsTheErrorPath()
        {
            Link();
            List<CDbgTraceInformation> trace = TraceOfTwoCycles();
            // 0x10 echo, then the 0x03 answer with the written registers and a good CRC (81 07).
            Assert.Contains(trace, e => e.row == 17 && e.TraceSide == "<a1 = 1,16,0,0,0,2,65,200>");
            Assert.Contains(trace, e => e.row == 20 && e.TraceSide == "<r1 = 1,3,4,18,52,86,120,129,7>");
            // The frame with the bad CRC gets no answer: nothing received, the check jumps to ERROR.
            Assert.Contains(trace, e => e.row == 24 && e.TraceSide == null);
            Assert.DoesNotContain(trace, e => e.row == 26);
            Assert.Contains(trace, e => e.row == 28);
        }

        [Fact]
        public void TraceEntriesCarryRowColumnStatementAndData()
        {
            Link();
            List<CDbgTraceInformation> trace = TraceOfTwoCycles();
            CDbgTraceInformation init = trace.First(e => e.row == 13);
            Assert.Equal(5, init.col);
            Assert.Equal("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0B);", init.ScriptSide);
            Assert.Equal("<q1 = 1,3,0,0,0,2,196,11>", init.TraceSide);
            // The cycle: RUN rows up to the failing check, then the ERROR section, again and again.
            int[] rows = trace.SkipWhile(e => e.row != 16).Select(e => e.row).Take(26).ToArray();
            int[] cycle = { 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 28, 29 };
            Assert.Equal(cycle.Concat(cycle).Concat(new[] { 16, 17 }), rows);
            Assert.Null(trace.First(e => e.row == 29).TraceSide);
            // With a tracepoint only its row is recorded.
            m_debugger.setTracepoint(20, 5, (int)TraceType.Continous);
            m_debugger.getTrace();
            Thread.Sleep(300);
            Assert.All(m_debugger.getTrace(), e => Assert.Equal(20, e.row));
        }

        [Fact]
        public void StartWithoutDownloadingFindsAChangedScript()
        {
            Link();
            string bin = Path.Combine(m_dir, "t.bin");
            Assert.True(m_debugger.debugEnable(bin));
            List<string> messages;
            Assert.Equal(0, Compile(Script.Replace("setWaitTime(10)", "setWaitTime(20)"), out messages));
            Assert.False(m_debugger.debugEnable(bin));
        }

        [Fact]
        public void APortThatIsNotListedFailsAsTheCallersTest()
        {
            Link();
            m_debugger.setComm("COM_NOT_THERE", 9600, 0, 0);
            Assert.Equal("Uart Init failed: 2", Assert.Throws<Exception>(() => m_debugger.setBinFile(Path.Combine(m_dir, "t.bin"))).Message);
            Assert.Equal("Uart Init failed: 2", Assert.Throws<Exception>(() => m_debugger.reset()).Message);
        }
    }
}
