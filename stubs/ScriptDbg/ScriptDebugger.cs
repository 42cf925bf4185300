// Stand-in for the device maker's debugger link: a simulated device that keeps the downloaded .bin, runs it and reports trace entries.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using ManagedScriptCompiler;
using TraceInterface;

namespace ScriptDbg
{
    /// <summary>
    /// The link to the device over a serial port. The device keeps its program (a copy of the
    /// downloaded .bin in the user's local application data) across runs of the IDE, runs it
    /// and records a trace of the executed statements.
    /// </summary>
    public class ScriptDebugger
    {
        const int TraceLimit = 2000;
        static readonly string m_storedProgram = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ProtocolBuilderIDE", "device.bin");
        readonly ModbusBus m_bus = new ModbusBus();
        readonly Queue<CDbgTraceInformation> m_trace = new Queue<CDbgTraceInformation>();
        readonly HashSet<int> m_tracepoints = new HashSet<int>();
        string m_port;
        bool m_linked;
        SimulatedDevice m_device;

        /// <summary>Keeps the port; nothing is opened here.</summary>
        public void setComm(string port, int baud, int parity, int stopBits)
        {
            m_port = port;
        }

        /// <summary>Downloads the .bin as the device's program and starts it.</summary>
        public bool setBinFile(string binPath)
        {
            OpenLink();
            if (!File.Exists(binPath)) return false;
            string program = File.ReadAllText(binPath);
            if (!Start(program)) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(m_storedProgram));
            File.WriteAllText(m_storedProgram, program);
            return m_linked = true;
        }

        /// <summary>Attaches when the device's program is this .bin (same content); false otherwise.</summary>
        public bool debugEnable(string binPath)
        {
            OpenLink();
            if (!File.Exists(binPath) || !File.Exists(m_storedProgram)) return false;
            string program = File.ReadAllText(binPath);
            if (program != File.ReadAllText(m_storedProgram)) return false;
            if (m_device == null || !m_device.Running) Start(program);
            return m_linked = true;
        }

        /// <summary>Restarts the device's program from its start.</summary>
        public bool reset()
        {
            OpenLink();
            if (File.Exists(m_storedProgram)) Start(File.ReadAllText(m_storedProgram));
            return true;
        }

        /// <summary>Stops the program and closes the link.</summary>
        public bool RemoveConnection()
        {
            if (m_device != null) m_device.Stop();
            m_device = null;
            m_linked = false;
            return true;
        }

        /// <summary>The entries recorded since the last call, oldest first; null when there are none.</summary>
        public List<CDbgTraceInformation> getTrace()
        {
            lock (m_trace)
            {
                if (!m_linked || m_trace.Count == 0) return null;
                var result = m_trace.ToList();
                m_trace.Clear();
                return result;
            }
        }

        /// <summary>Adds a tracepoint at the row; (0,0) removes them all. With tracepoints only their rows are traced.</summary>
        public void setTracepoint(int row, int col, int traceType)
        {
            lock (m_trace)
            {
                if (row == 0 && col == 0) m_tracepoints.Clear();
                else m_tracepoints.Add(row);
            }
        }

        void OpenLink()
        {
            if (!SerialPort.GetPortNames().Contains(m_port)) throw new Exception("Uart Init failed: 2");
        }

        bool Start(string program)
        {
            if (m_device != null) m_device.Stop();
            lock (m_trace) m_trace.Clear();
            try { m_device = new SimulatedDevice(program, m_bus, Record); }
            catch (Exception) { m_device = null; return false; }
            m_device.Start();
            return true;
        }

        void Record(PbsLine l, string traceSide)
        {
            lock (m_trace)
            {
                if (m_tracepoints.Count > 0 && !m_tracepoints.Contains(l.Row)) return;
                m_trace.Enqueue(new CDbgTraceInformation { row = l.Row, col = l.Col, ScriptSide = l.Text, TraceSide = traceSide });
                if (m_trace.Count > TraceLimit) m_trace.Dequeue();
            }
        }
    }
}

