using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a session channel of contract T to the application server. valueA is the server's
    /// address as host:port and valueB the service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            this.Channel = factory.CreateChannel();
        }
    }
}
