// Stand-in for a target application (a host program the Telemetry Connector serves): it switches tracing on
// over the pipe for the providers it names, with its own process id, emits events through the ETW stand-in's
// transport, then switches tracing off.
//   TargetApp <events per provider> <enabled providers, comma separated> [<providers not enabled, comma separated>]
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Diagnostics.Tracing.Session;
using Newtonsoft.Json;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int count))
        {
            Console.Error.WriteLine("usage: TargetApp <events per provider> <enabled providers> [<providers not enabled>]");
            return 2;
        }

        int processId = Process.GetCurrentProcess().Id;
        string[] enabled = args[1].Split(',');
        string[] emitted = enabled.Concat(args.Length > 2 ? args[2].Split(',') : new string[0]).ToArray();

        Send(new { CommandId = "tcTelemetryEnabled", TargetAppInstanceId = processId, Data = new { eventSources = args[1] } });
        Console.WriteLine($"process {processId}: tracing enabled for {args[1]}");
        Thread.Sleep(2000);

        using (var udp = new UdpClient())
        {
            foreach (string provider in emitted)
            {
                for (int i = 1; i <= count; i++)
                {
                    byte[] datagram = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                    {
                        ProviderName = provider,
                        EventName = "Event" + i,
                        ProcessID = processId,
                        TimeStamp = DateTime.UtcNow,
                        Payload = new { Sequence = i, Message = $"{provider} event {i}", Ratio = i / 4.0 }
                    }));
                    udp.Send(datagram, datagram.Length, "127.0.0.1", LoopbackTransport.Port);
                }
                Console.WriteLine($"process {processId}: emitted {count} events of {provider}");
            }
        }
        Thread.Sleep(1000);

        Send(new { CommandId = "tcTelemetryDisabled", TargetAppInstanceId = processId });
        Console.WriteLine($"process {processId}: tracing disabled");
        return 0;
    }

    private static void Send(object message)
    {
        using (var pipe = new NamedPipeClientStream(".", "TelemetryConnectorPipe", PipeDirection.Out))
        {
            pipe.Connect(5000);
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            pipe.Write(bytes, 0, bytes.Length);
        }
        Thread.Sleep(500);
    }
}
