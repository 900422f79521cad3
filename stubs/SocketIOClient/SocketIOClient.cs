// Stand-in for the customised socket.io client (namespace SocketIOClient) that the Evmevo client
// was built with, which no registry here serves. Client connects to a socket.io server with the
// cookies and Juggernaut session it is given, delivers the server's events to the handlers set
// with On, raises SocketConnectionClosed and Error, and sends with Send. The protocol is
// handed to the served package SocketIoClientDotNet, which has no proxy option (it takes the system's
// default proxy, WebRequest.DefaultWebProxy, with no credentials): the proxy settings given here
// (ProxyUserName, ProxyPassword, ClientWebProxy) are only kept, and no credentials go to the push host.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using Quobject.SocketIoClientDotNet.Client;

namespace SocketIOClient
{
    public interface IMessage
    {
        string MessageText { get; }
    }

    public class Message : IMessage
    {
        public Message(object data)
        {
            MessageText = data == null ? null : data.ToString();
        }

        public string MessageText { get; private set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class Client
    {
        private readonly string url;
        private readonly NameValueCollection cookies;
        private readonly List<KeyValuePair<string, Action<IMessage>>> handlers = new List<KeyValuePair<string, Action<IMessage>>>();
        private Socket socket;

        public Client(string url, NameValueCollection cookies)
        {
            this.url = url;
            this.cookies = cookies ?? new NameValueCollection();
        }

        public string JuggernautUri { get; set; }
        public string JuggernautUuid { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public IWebProxy ClientWebProxy { get; set; }

        public event EventHandler SocketConnectionClosed;
        public event EventHandler<ErrorEventArgs> Error;

        public void On(string eventName, Action<IMessage> action)
        {
            handlers.Add(new KeyValuePair<string, Action<IMessage>>(eventName, action));
            if (socket != null)
            {
                Subscribe(eventName, action);
            }
        }

        public void Connect()
        {
            var options = new IO.Options { AutoConnect = false, ForceNew = true, Reconnection = false };
            options.Cookies = new Dictionary<string, string>();
            foreach (string key in cookies.Keys)
            {
                if (key != null) options.Cookies[key] = cookies[key];
            }
            options.Query = new Dictionary<string, string>();
            if (JuggernautUri != null) options.Query["uri"] = JuggernautUri;
            if (JuggernautUuid != null) options.Query["uuid"] = JuggernautUuid;

            socket = IO.Socket(url, options);
            socket.On(Socket.EVENT_DISCONNECT, () =>
            {
                var closed = SocketConnectionClosed;
                if (closed != null) closed(this, EventArgs.Empty);
            });
            Action<object> onError = data =>
            {
                var error = Error;
                if (error != null) error(this, new ErrorEventArgs(data == null ? null : data.ToString()));
            };
            socket.On(Socket.EVENT_ERROR, onError);
            socket.On(Socket.EVENT_CONNECT_ERROR, onError);
            foreach (var handler in handlers)
            {
                Subscribe(handler.Key, handler.Value);
            }
            socket.Connect();
        }

        public void Send(string message)
        {
            if (socket != null) socket.Send(message);
        }

        public void Close()
        {
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }
        }

        private void Subscribe(string eventName, Action<IMessage> action)
        {
            socket.On(eventName, data => action(new Message(data)));
        }
    }
}
