/*
 * Wraps a named action with its sender, state and optional tag as a one-shot message. Send hands
 * it once to SfApplication.ActionChannels on a named channel. Broadcast builds one and sends it in
 * a single call.
 */
using System;
using Evolution.Common;
using Object = System.Object;

namespace Evolution
{
    public class ActionData
    {
        public object Sender { get; private set; }

        public string Name { get; private set; }

        public ActionState State { get; private set; }

        public object Tag { get; private set; }
        
        /// <summary>
        /// Set by the first Send, so a second Send on the same instance throws.
        /// </summary>
        private bool _HasBeenSent = false;

        public ActionData(object sender, string name, ActionState state, object tag = null)
        {
            Sender = sender;
            Name = name;
            State = state;
            Tag = tag;
        }

        public void Send(string channel = "DEFAULT")
        {
            if (_HasBeenSent)
                throw new InvalidOperationException("Cannot sent a ActionData twice");
            // The flag is set before Invoke, so the instance counts as sent even if dispatch
            // throws.
            _HasBeenSent = true;
            SfApplication.ActionChannels.Invoke(channel, this);
        }

        public override string ToString()
        {
           return $"[Sender:{Sender} Name:{Name} State:{State} Tag:{Tag}]";
        }

        public static void Broadcast(string channel, object sender, string name, ActionState state, object tag = null)
        {
            var action = new ActionData(sender, name, state, tag);
            action.Send(channel);
        }
    }
}
