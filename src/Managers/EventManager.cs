/*
 * Puts the MVVM Light default Messenger behind IEventManager as a replaceable singleton. Register
 * ties a handler to a recipient for one message type, Send delivers a message to the handlers
 * registered for its type, Unregister removes one type for a recipient, and UnregisterAll removes
 * all of them.
 */
using System;

namespace RenveDex.Managers {
    public class EventManager : IEventManager {
        private static IEventManager instance = null;
        public static IEventManager Instance {
            get {
                if(instance == null) {
                    instance = new EventManager();
                }
                return instance;
            }
        }

        private EventManager() { }

        public static void SetMock(IEventManager mock) {
            instance = mock;
        }

        public static void ResetMock() {
            instance = null;
        }

        /// <summary>
        /// These are explicit implementations, so they are reachable only through an IEventManager
        /// reference such as Instance.
        /// </summary>
        void IEventManager.Register<TMessage>(object recipient, Action<TMessage> action) {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<TMessage>(recipient, action);
        }
        void IEventManager.Send<TMessage>(TMessage message) {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TMessage>(message);
        }
        void IEventManager.Unregister<TMessage>(object recipient) {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<TMessage>(recipient);
        }
        void IEventManager.UnregisterAll(object recipient) {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(recipient);
        }

    }
}
