using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes a session channel of contract T to the application server at net.tcp://valueA:valueB/,
    /// valueA being the server's host name and valueB its port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
            // The factory serves this one channel, so it is released when the channel is closed or aborted.
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }
    }
}
