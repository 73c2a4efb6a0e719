using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a session channel of contract T to the application server. address is the server's
    /// host:port and service the service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string address, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + address + "/" + service));
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            this.Channel = factory.CreateChannel();
        }
    }
}
