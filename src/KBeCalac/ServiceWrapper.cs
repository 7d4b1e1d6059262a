using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens a WCF client channel of T to the application server at net.tcp://{host}:{port}/{T's name}.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            // The path is T's simple name, without its namespace, so the host must listen under
            // exactly that name.
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, address);
            Channel = factory.CreateChannel();
        }
    }
}
