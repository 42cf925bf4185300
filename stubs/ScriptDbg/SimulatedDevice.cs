// Stand-in for the device: runs a compiled PBScript program against simulated Modbus RTU slaves on its bus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManagedScriptCompiler;

namespace ScriptDbg
{
    /// <summary>
    /// The device's Modbus RTU master program: CONFIG and INIT once, then cycles of the RUN
    /// sections (a failed check jumps into an ERROR section), a pause of setWaitTime after each
    /// cycle; a statement fault runs FATAL and stops the program.
    /// </summary>
    internal class SimulatedDevice
    {
        const int Config = 0, Init = 1, Run = 2, Error = 3, Fatal = 4;
        readonly List<PbsLine> m_code = new List<PbsLine>();
        readonly List<int> m_codeSection = new List<int>();
        readonly List<int[]> m_sections = new List<int[]>();   // kind, first, end (indexes into m_code)
        readonly Dictionary<string, int> m_labels = new Dictionary<string, int>();
        readonly Action<PbsLine, string> m_trace;
        readonly ModbusBus m_bus;
        readonly ManualResetEvent m_stop = new ManualResetEvent(false);
        readonly ushort[] m_memory = new ushort[65536];
        readonly Dictionary<string, byte[]> m_buffers = new Dictionary<string, byte[]>();
        readonly Dictionary<string, long> m_words = new Dictionary<string, long>();
        readonly Dictionary<string, long> m_masks = new Dictionary<string, long>();
        Thread m_thread;
        int m_timeout = 1000, m_waitTime = 10;
        byte[] m_sent, m_answer;

        /// <summary>Reads a .bin ("PBSBIN 1", then row TAB col TAB text per line); throws on anything else.</summary>
        public SimulatedDevice(string bin, ModbusBus bus, Action<PbsLine, string> trace)
        {
            m_bus = bus;
            m_trace = trace;
            string[] lines = bin.Split('\n');
            if (lines[0] != "PBSBIN 1") throw new FormatException("not a PBScript program");
            foreach (string entry in lines.Skip(1).Where(e => e.Length > 0))
            {
                string[] part = entry.Split(new[] { '\t' }, 3);
                PbsLine l = CManagedCompiler.ReadLines(new[] { part[2] }, (r, c) => { throw new FormatException(entry); })[0];
                l.Row = int.Parse(part[0]);
                l.Col = int.Parse(part[1]);
                if (l.Args == null)
                {
                    m_sections.Add(new[] { Array.IndexOf(CManagedCompiler.SectionNames, l.Name), m_code.Count, m_code.Count });
                    continue;
                }
                if (l.Name == "label") m_labels[l.Args[0]] = m_code.Count;
                m_code.Add(l);
                m_codeSection.Add(m_sections.Count - 1);
                m_sections.Last()[2] = m_code.Count;
            }
            if (m_sections.Count < 5 || m_codeSection.Contains(-1)) throw new FormatException("sections missing");
        }

        public bool Running { get { return m_thread != null && m_thread.IsAlive; } }

        public void Start()
        {
            m_thread = new Thread(Execute) { IsBackground = true, Name = "device" };
            m_thread.Start();
        }

        public void Stop()
        {
            m_stop.Set();
            if (m_thread != null && m_thread != Thread.CurrentThread) m_thread.Join(2000);
        }

        void Execute()
        {
            int s = 0, pc = 0;
            while (!m_stop.WaitOne(0))
            {
                if (pc >= m_sections[s][2])
                {
                    s = Next(s);
                    if (s == -2) return;
                    if (s == -1)
                    {
                        if (m_stop.WaitOne(Math.Max(1, m_waitTime))) return;
                        s = 2;
                    }
                    pc = m_sections[s][1];
                    continue;
                }
                PbsLine l = m_code[pc++];
                string side = null, jump;
                try { jump = Exec(l, ref side); }
                catch (Exception)
                {
                    // A statement fault: FATAL runs, then the program stops; a fault in FATAL stops at once.
                    m_trace(l, side);
                    if (m_sections[s][0] == Fatal) return;
                    s = m_sections.Count - 1;
                    pc = m_sections[s][1];
                    continue;
                }
                m_trace(l, side);
                if (jump != null)
                {
                    pc = m_labels[jump];
                    s = m_codeSection[pc];
                }
            }
        }

        /// <summary>The section after s: INIT after CONFIG, the next RUN (skipping an ERROR), -1 at the cycle's end, -2 after FATAL.</summary>
        int Next(int s)
        {
            switch (m_sections[s][0])
            {
                case Config: case Init: return s + 1;
                case Run: return s + 2 < m_sections.Count && m_sections[s + 2][0] == Run ? s + 2 : -1;
                case Error: return m_sections[s + 1][0] == Run ? s + 1 : -1;
                default: return -2;
            }
        }

        /// <summary>Executes one statement; returns the label to continue at, or null. side gets the trace data.</summary>
        string Exec(PbsLine l, ref string side)
        {
            string[] a = l.Args;
            switch (l.Name)
            {
                case "decl":
                    if (a[1] == "buffer") m_buffers[a[0]] = new byte[0];
                    else { m_words[a[0]] = 0; m_masks[a[0]] = a[1] == "byte" ? 0xFF : a[1] == "word" ? 0xFFFF : 0xFFFFFFFF; }
                    break;
                case "setTimeout": m_timeout = (int)Value(a[0]); break;
                case "setWaitTime": m_waitTime = (int)Value(a[0]); break;
                case "setBuffer":
                    m_buffers[a[0]] = a.Skip(1).Select(b => (byte)Value(b)).ToArray();
                    side = Data(a[0]);
                    break;
                case "setMem": Store(a[0], Value(a[1])); break;
                case "incCounter": Store(a[0], (m_words.ContainsKey(a[0]) ? m_words[a[0]] : m_memory[Value(a[0])]) + 1); break;
                case "loadMem": case "storeMem":
                    {
                        byte[] buf = m_buffers[a[0]];
                        long offset = Value(a[1]), addr = Value(a[2]), len = Value(a[3]);
                        if (offset + len > buf.Length || addr + (len + 1) / 2 > m_memory.Length)
                            throw new IndexOutOfRangeException(l.Text);
                        for (int k = 0; k < len; k++)
                        {
                            long w = addr + k / 2;
                            int shift = k % 2 == 0 ? 8 : 0;
                            if (l.Name == "loadMem") buf[offset + k] = (byte)(m_memory[w] >> shift);
                            else m_memory[w] = (ushort)(m_memory[w] & ~(0xFF << shift) | buf[offset + k] << shift);
                        }
                    }
                    break;
                case "setChecksum":
                    {
                        byte[] buf = m_buffers[a[0]];
                        int n = buf.Length - (a[1] == "CRC16" ? 2 : 1);
                        if (n < 1) throw new IndexOutOfRangeException(l.Text);
                        ModbusBus.Checksum(buf, n, a[1]).CopyTo(buf, n);
                    }
                    break;
                case "send":
                    m_sent = (byte[])m_buffers[a[0]].Clone();
                    m_answer = m_bus.Transfer(m_sent);
                    side = Data(a[0]);
                    break;
                case "receive":
                    if (m_answer == null)
                    {
                        m_stop.WaitOne(m_timeout);
                        m_buffers[a[0]] = new byte[0];
                    }
                    else
                    {
                        m_buffers[a[0]] = m_answer.Take((int)Value(a[1])).ToArray();
                        side = Data(a[0]);
                    }
                    m_answer = null;
                    break;
                case "ifExprError": return ResponseOk(m_buffers[a[0]], a[1]) ? null : l.JumpTo;
                case "Jump": return a[0];
            }
            return null;
        }

        /// <summary>
        /// The response fits the last frame sent: same address and function code (so no exception
        /// answer), as long as that function's answer needs, and its checksum holds.
        /// </summary>
        bool ResponseOk(byte[] r, string rule)
        {
            byte[] q = m_sent;
            int cs = rule == "CRC16" ? 2 : 1;
            if (q == null || q.Length < 2 || r.Length < 3 || r[0] != q[0] || r[1] != q[1]) return false;
            int count = q.Length >= 6 ? q[4] << 8 | q[5] : 0;
            int need = q[1] == 3 || q[1] == 4 ? 3 + 2 * count + cs : q[1] == 6 || q[1] == 0x10 ? 6 + cs : 2 + cs;
            if (r.Length < need || (q[1] == 3 || q[1] == 4) && r[2] != 2 * count) return false;
            return ModbusBus.Checksum(r, need - cs, rule).SequenceEqual(r.Skip(need - cs).Take(cs));
        }

        /// <summary>A number, or the value of a word variable.</summary>
        long Value(string a)
        {
            long n;
            return CManagedCompiler.TryNumber(a, out n) ? n : m_words[a];
        }

        /// <summary>Sets a word variable (to its width) or the memory word at a number.</summary>
        void Store(string target, long v)
        {
            if (m_words.ContainsKey(target)) m_words[target] = v & m_masks[target];
            else m_memory[Value(target)] = (ushort)v;
        }

        string Data(string name)
        {
            return "<" + name + " = " + string.Join(",", m_buffers[name]) + ">";
        }
    }

    /// <summary>
    /// The slaves on the device's bus: every address 1..247 answers a frame with a good CRC16;
    /// 0x03/0x04 read its registers (0x04 adds the count of frames it answered), 0x06/0x10 store
    /// and echo; an unknown function gets exception 1. A bad frame gets no answer.
    /// </summary>
    internal class ModbusBus
    {
        readonly Dictionary<int, ushort[]> m_registers = new Dictionary<int, ushort[]>();
        readonly Dictionary<int, int> m_answered = new Dictionary<int, int>();

        /// <summary>The slave's answer to a query frame, or null for silence.</summary>
        public byte[] Transfer(byte[] q)
        {
            lock (this)
            {
                if (q.Length < 4 || q[0] < 1 || q[0] > 247 || !Checksum(q, q.Length - 2, "CRC16").SequenceEqual(q.Skip(q.Length - 2)))
                    return null;
                ushort[] regs;
                if (!m_registers.TryGetValue(q[0], out regs)) { m_registers[q[0]] = regs = new ushort[65536]; m_answered[q[0]] = 0; }
                int start = q.Length >= 6 ? q[2] << 8 | q[3] : 0, count = q.Length >= 6 ? q[4] << 8 | q[5] : 0;
                var a = new List<byte> { q[0], q[1] };
                switch (q[1])
                {
                    case 3: case 4:
                        if (q.Length != 8) return null;
                        if (count < 1 || count > 125) { a[1] |= 0x80; a.Add(3); break; }
                        a.Add((byte)(2 * count));
                        for (int i = 0; i < count; i++)
                        {
                            int v = regs[(start + i) & 0xFFFF] + (q[1] == 4 ? m_answered[q[0]] + 1 : 0);
                            a.Add((byte)(v >> 8));
                            a.Add((byte)v);
                        }
                        break;
                    case 6:
                        if (q.Length != 8) return null;
                        regs[start] = (ushort)count;
                        a.AddRange(q.Skip(2).Take(4));
                        break;
                    case 0x10:
                        if (q.Length < 9 || q[6] != 2 * count || q.Length != 9 + 2 * count) return null;
                        for (int i = 0; i < count; i++) regs[(start + i) & 0xFFFF] = (ushort)(q[7 + 2 * i] << 8 | q[8 + 2 * i]);
                        a.AddRange(q.Skip(2).Take(4));
                        break;
                    default:
                        a[1] |= 0x80;
                        a.Add(1);
                        break;
                }
                m_answered[q[0]]++;
                a.AddRange(Checksum(a.ToArray(), a.Count, "CRC16"));
                return a.ToArray();
            }
        }

        /// <summary>
        /// The checksum of the first n bytes: CRC16 (polynomial 0xA001, low byte first), BCC0 zero
        /// minus the sum, BCC1 the bit-wise negation of the sum, BCC2 the sum (one byte each).
        /// </summary>
        public static byte[] Checksum(byte[] d, int n, string rule)
        {
            if (rule == "CRC16")
            {
                int crc = 0xFFFF;
                for (int i = 0; i < n; i++)
                {
                    crc ^= d[i];
                    for (int b = 0; b < 8; b++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
                }
                return new[] { (byte)crc, (byte)(crc >> 8) };
            }
            int sum = d.Take(n).Sum(b => b);
            return new[] { (byte)(rule == "BCC0" ? -sum : rule == "BCC1" ? ~sum : sum) };
        }
    }
}
