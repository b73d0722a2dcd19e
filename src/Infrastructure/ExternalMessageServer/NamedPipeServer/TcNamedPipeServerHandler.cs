/*
 * Receives external messages over a single-instance, inbound-only named pipe and passes each one
 * to the message processor. StartMessageListening starts the processor and creates the first pipe.
 * Each connection is read until the client closes its end, decoded as UTF-8 into one message and
 * queued, and then the pipe is closed and recreated for the next client. m_ReInitPipe, guarded by
 * m_ReInitLock, decides whether a new pipe is made, so a stop can end this cycle while a callback
 * is running.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf;
using System;
using System.IO.Pipes;
using System.Text;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.NamedPipeServer
{
    internal class TcNamedPipeServerHandler : ITcMessageGateHandler
    {
        /// <summary>
        /// True between StartMessageListening and StopMessageListening; it is checked under
        /// m_ReInitLock before any pipe is recreated.
        /// </summary>
        private bool m_ReInitPipe;
        private const string c_PipeName = "TelemetryConnectorPipe";
        private SecurityInitializer m_SecurityInitializer;
        /// <summary>
        /// The current pipe instance, replaced by each callback and null between closing one pipe
        /// and creating the next.
        /// </summary>
        private NamedPipeServerStream m_Stream;
        private ITcMessageProcessor m_TcMessageProcessor;
        private ILogger m_Logger;
        private readonly object m_ReInitLock = new object();

        public TcNamedPipeServerHandler(ITcMessageProcessor tcMessageProcessor, ILogger logger)
        {
            if (tcMessageProcessor is null || logger is null)
            {
                throw new ArgumentNullException("TcNamedPipeServerHandler Constructor.");
            }

            m_TcMessageProcessor = tcMessageProcessor;
            m_Logger = logger;
            m_SecurityInitializer = new SecurityInitializer();
        }

        public void StartMessageListening()
        {
            m_ReInitPipe = true;
            // The processor starts first because it drops messages handed to it while stopped.
            m_TcMessageProcessor.Start();
            StartInternal();
        }

        public void StopMessageListening()
        {
            try
            {
                // a message being read at the stop does not make the stopped handler listen again
                lock (m_ReInitLock)
                {
                    m_ReInitPipe = false;
                }
                // If no pipe exists at this point, Close throws and the catch still stops the
                // processor.
                m_Stream.Close();
                m_Stream = null;
                m_TcMessageProcessor.Stop();
            }
            catch (Exception)
            {
                m_Stream?.Dispose();
                m_TcMessageProcessor.Stop();
            }
        }

        private void StartInternal()
        {
            try
            {
                // One server instance is allowed, so another client waits until this pipe is
                // closed and recreated; the 255-byte in-buffer matches the read size, and the
                // out-buffer is 0 since nothing is written.
                m_Stream = new NamedPipeServerStream(c_PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 255, 0, m_SecurityInitializer.Set());
                m_Stream.BeginWaitForConnection(WaitForConnectionCallBack, m_Stream);
            }
            catch (Exception ex)
            {
                m_Logger.LogMessage("Exception in TcNamedPipeServerHandler - StartInternal", Loglevel.Error, ex.Message);
            }
        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            try
            {
                // After a stop the flag is false, and the callback returns without ending the wait
                // or reading.
                if (m_ReInitPipe)
                {
                    StringBuilder messageBuilder = new StringBuilder();
                    byte[] messageBuffer = new byte[255];
                    // a character split between two reads is completed by the next one
                    Decoder messageDecoder = Encoding.UTF8.GetDecoder();
                    // Decoding 255 bytes never yields more chars than GetMaxCharCount(255), so the
                    // output of one read always fits.
                    char[] messageChars = new char[Encoding.UTF8.GetMaxCharCount(255)];
                    int transmittedBytes = -1;

                    m_Stream = (NamedPipeServerStream)iar.AsyncState;
                    m_Stream.EndWaitForConnection(iar);

                    // Reads continue until Read returns 0, meaning the client closed its end; a
                    // 600-byte message may arrive as 255, 255 and 90 bytes and still becomes one
                    // string.
                    transmittedBytes = m_Stream.Read(messageBuffer, 0, 255);

                    while (transmittedBytes > 0)
                    {
                        messageBuilder.Append(messageChars, 0, messageDecoder.GetChars(messageBuffer, 0, transmittedBytes, messageChars, 0));
                        transmittedBytes = m_Stream.Read(messageBuffer, 0, 255);
                    }

                    m_TcMessageProcessor.AddItemToProcess(messageBuilder.ToString());

                    m_Stream.Close();
                    m_Stream = null;

                    lock (m_ReInitLock)
                    {
                        if (m_ReInitPipe)
                        {
                            m_Stream = new NamedPipeServerStream(c_PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 255, 0, m_SecurityInitializer.Set());
                            m_Stream.BeginWaitForConnection(WaitForConnectionCallBack, m_Stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.LogMessage("Exception in TcNamedPipeServerHandler - WaitForConnectionCallBack", Loglevel.Error, ex.Message);
                lock (m_ReInitLock)
                {
                    // the failed connection's stream is closed, else the single pipe instance stays taken and no new one can listen
                    m_Stream?.Close();
                    if (m_ReInitPipe)
                    {
                        StartInternal();
                    }
                }
            }
        }
    }
}
