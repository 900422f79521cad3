// Stand-in for MVVM Light (GalaSoft.MvvmLight.Messaging), which no registry here serves.
// Messenger.Default delivers each message to the actions registered for its exact type;
// DialogMessage carries a message box request and its result callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();
        private readonly object _lock = new object();
        /// <summary>
        /// This stub keeps strong references to recipients and their actions, so a recipient that
        /// is never unregistered stays alive, while MVVM Light's Messenger holds them through weak
        /// references and lets them be collected.
        /// </summary>
        private readonly Dictionary<Type, List<KeyValuePair<object, Delegate>>> _actions =
            new Dictionary<Type, List<KeyValuePair<object, Delegate>>>();

        public static Messenger Default
        {
            get { return _default; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (_lock)
            {
                List<KeyValuePair<object, Delegate>> list;
                if (!_actions.TryGetValue(typeof(TMessage), out list))
                {
                    list = new List<KeyValuePair<object, Delegate>>();
                    _actions[typeof(TMessage)] = list;
                }
                list.Add(new KeyValuePair<object, Delegate>(recipient, action));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<KeyValuePair<object, Delegate>> list;
            lock (_lock)
            {
                if (!_actions.TryGetValue(typeof(TMessage), out list))
                {
                    return;
                }
                list = list.ToList();
            }
            foreach (var entry in list)
            {
                ((Action<TMessage>)entry.Value)(message);
            }
        }

        public void Unregister<TMessage>(object recipient)
        {
            lock (_lock)
            {
                List<KeyValuePair<object, Delegate>> list;
                if (_actions.TryGetValue(typeof(TMessage), out list))
                {
                    list.RemoveAll(e => ReferenceEquals(e.Key, recipient));
                }
            }
        }

        public void Unregister(object recipient)
        {
            lock (_lock)
            {
                foreach (var list in _actions.Values)
                {
                    list.RemoveAll(e => ReferenceEquals(e.Key, recipient));
                }
            }
        }
    }

    public class DialogMessage
    {
        public DialogMessage(string content, Action<MessageBoxResult> callback)
        {
            Content = content;
            this.callback = callback;
        }

        private readonly Action<MessageBoxResult> callback;

        public string Content { get; private set; }
        public MessageBoxButton Button { get; set; }
        public string Caption { get; set; }

        public void ProcessCallback(MessageBoxResult result)
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
