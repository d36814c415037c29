/*
 * Runs a TCP listener that accepts LPR connections and hands each one to an LprClient on its own
 * background thread, which stores jobs in the given print-job storage. Start binds the first free
 * port in a range, sets the state to Started and launches an accept loop that runs while IsRunning
 * is true. Stop closes the listener, which makes the blocked accept throw; the loop then logs the
 * error, calls Stop again (by then a no-op) and exits. _mutex guards _state and the start and stop
 * transitions.
 */
using QuaveRen.Client.Core.Data.Storage;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Logging;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon
{
    public class LprServer : IDisposable
    {
        private static Logger Logger = LoggerManager.For<LprServer>();

        private readonly LprServerConfig _config;
        private readonly IPrintJobStorage _storage;
        /// <summary>
        /// Serialises Start, Stop and IsRunning, so each state change and listener replacement
        /// happens as one unit.
        /// </summary>
        private readonly object _mutex = new object();

        private State _state = State.Stopped;
        private TcpListener _listener;
        private Thread _worker;

        public LprServer(LprServerConfig config, IPrintJobStorage storage)
        {
            _config = config;
            _storage = storage;
        }

        /// <summary>
        /// -1 while no listener is bound; otherwise the port actually bound, which may differ from
        /// the configured one.
        /// </summary>
        public int LocalLprPort
        {
            get
            {
                var endPoint = _listener?.LocalEndpoint as IPEndPoint;
                return endPoint == null ? -1 : endPoint.Port;
            }
        }

        /// <exception cref="T:QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions.QuaveRenClientLprException" />
        public LprServerStartResult Start()
        {
            lock (_mutex)
            {
                if (_state != State.Stopped)
                {
                    throw new QuaveRenClientLprException("Cannot call LprServer-Start multiple times. Start the service only once!");
                }

                _state = State.Starting;

                // Tries up to 20 consecutive ports starting at the configured one and stops as
                // soon as a listener starts. Example: with Port 1515 and ports 1515 and 1516 busy,
                // the server binds 1517.
                for (var portIndex = 0; portIndex < 20 && _listener == null; portIndex++)
                {
                    var port = _config.Port + portIndex;

                    Logger.Info("Will try to start LPR-Server on port: {0}", port);

                    try
                    {
                        _listener = new TcpListener(IPAddress.Any, port);
                        // The argument is the listener's backlog of pending connections, not a
                        // limit on how many connections are handled at once.
                        _listener.Start(_config.MaxNumberOfConnections);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning("Could not start LPR-Server on port: {0}, reason: {1}", port, ex.Message);

                        // Cleared so the loop condition goes on to the next port.
                        _listener = null;

                        continue;
                    }
                }

                // All 20 ports failed; the state returns to Stopped so Start may be called again.
                if (_listener == null)
                {
                    _state = State.Stopped;
                    throw new QuaveRenClientLprException("Could not start LPR-Server will not receive any print-jobs over LPR protocol!");
                }

                _state = State.Started;

                // The worker is a background thread, so it does not keep the process alive.
                _worker = new Thread(BackgroundWorker);
                _worker.IsBackground = true;
                _worker.Start();

                return new LprServerStartResult(LocalLprPort);
            }
        }

        public void Stop()
        {
            lock (_mutex)
            {
                if (_state == State.Stopped)
                {
                    return;
                }

                // Once back in Stopped, the server can be started again and bind anew.
                _state = State.Stopped;

                // Stopping the listener makes the worker's blocked AcceptSocket throw, which ends
                // its loop.
                _listener?.Stop();
                _listener = null;
            }
        }

        public bool IsRunning()
        {
            lock (_mutex)
            {
                return _state == State.Started;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Each connection gets its own logger instance, disposed together with that connection.
        /// </summary>
        private ILprMessageLogger GetLoggerByConfiguration()
        {
            if (_config.IsLoggingEnabled)
            {
                return new FileLprMessageLogger();
            }

            return new NoopLprMessageLogger();
        }

        private void BackgroundWorker(object state)
        {
            Logger.Info("Starting new LPR server on port: {0}", LocalLprPort);
            while (IsRunning())
            {
                try
                {
                    // Per-connection handler; exceptions inside it, including read timeouts, are
                    // logged as warnings and never reach the accept loop.
                    var handlerThread = new Thread((o) =>
                    {
                        var connectionSocket = o as Socket;
                        var endpoint = connectionSocket.RemoteEndPoint.ToString();
                        Logger.Info("New LPR connection with {0} established", endpoint);
                        try
                        {
                            // Disposed in reverse order: client, context, network stream (which
                            // owns and closes the socket), then logger. The 3000 ms ReadTimeout
                            // makes a read from a silent peer fail after three seconds.
                            using (var logger = GetLoggerByConfiguration())
                            using (var networkStream = new NetworkStream(connectionSocket, true) { ReadTimeout = 3000 })
                            using (var context = LprContext.BySingleStream(networkStream, logger))
                            using (var handler = new LprClient(context, _storage))
                            {
                                handler.Communicate();
                            }
                            Logger.Info("Closed LPR connection to: {0}", endpoint);
                        }
                        catch (Exception ex)
                        {
                            Logger.Warning("Error while handling LPR-Connection: {0}", ex.Message);
                        }
                    });
                    handlerThread.IsBackground = true;
                    // AcceptSocket blocks here, and the accepted socket is passed to the handler
                    // thread as its argument.
                    handlerThread.Start(_listener.AcceptSocket());
                }
                catch (Exception ex)
                {
                    Logger.Error("An error occured while waiting for a new LPR connection: " + ex.Message);
                    // Any accept failure stops the whole server, not just this one connection.
                    Stop();
                }
            }
        }

        private enum State
        {
            Stopped = 0,
            Starting = 1,
            Started = 2
        }
    }
}
