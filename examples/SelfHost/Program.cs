using SOAPapi;
using System;
using System.ServiceModel;
using System.Threading;

namespace SelfHost
{
    // Hospeda Service1 como lo haria IIS con Service1.svc; la configuracion es la de SOAP-api/Web.config
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first argument replaces the address; the tests call the default one.
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:8090/Service1.svc";
            ServiceHost host = new ServiceHost(typeof(Service1), new Uri(url));
            host.AddServiceEndpoint(typeof(IService1), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("Service1 escuchando en " + url);
            // Keeps the process, and so the host, alive until it is killed.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
