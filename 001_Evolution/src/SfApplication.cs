/*
 * Provides a static hub of named action channels, plus a level-left event and a duration
 * formatter. Channels are created on first lookup through the indexer, so subscribers and
 * publishers can fetch the same name in any order and share one ActionChannel. Publishing through
 * the collection's Invoke does nothing for a name never looked up.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Evolution;

namespace Evolution
{
	public static class SfApplication
	{
        /// <summary>
        /// Wraps one multicast delegate; the + and - operators change this instance and return it,
        /// so a stored reference to the channel keeps seeing the handlers.
        /// </summary>
        public sealed class ActionChannel
        {
            private Action<ActionData> _Action;

            internal ActionChannel(){}
            internal void Invoke(ActionData data)
            {
                var action = this._Action;
                action?.Invoke(data);
            }

            public void Add(Action<ActionData> action)
            {
                // A handler added twice is called twice and needs two removals.
                this._Action += action;
            }

            public void Remove(Action<ActionData> action)
            {
                this._Action -= action;
            }

            public static ActionChannel operator +(ActionChannel channel, Action<ActionData> action)
            {
                channel._Action += action;
                return channel;
            }

            public static ActionChannel operator -(ActionChannel channel, Action<ActionData> action)
            {
                channel._Action -= action;
                return channel;
            }
        }

        public class ActionChannelCollection
        {
            private readonly Dictionary<string, ActionChannel> _Channels = new Dictionary<string, ActionChannel>();

            public ActionChannel this[string channel]
            {
                get
                {
                    ActionChannel actionChannel;
                    if (!this._Channels.TryGetValue(channel, out actionChannel))
                    {
                        this._Channels.Add(channel, actionChannel = new ActionChannel());
                    }
                    return actionChannel;
                }
            }

            internal void Invoke(string channel, ActionData data)
            {
                ActionChannel actionChannel;
                if (this._Channels.TryGetValue(channel, out actionChannel))
                {
                    actionChannel.Invoke(data);
                }
            }
        }

        public static ActionChannelCollection ActionChannels { get; private set; }

        static SfApplication()
        {
            ActionChannels = new ActionChannelCollection();
        }

        #region Event Handling
        public static event Action LevelLeft
        {
            add { _levelLeft += value; }
            remove { _levelLeft -= value; }
        }
        private static Action _levelLeft;
        #endregion Event Handling

        /// <summary>
        /// Shows only the two largest non-zero units, each padded to two digits: 90061 gives 01d
        /// 01h with a trailing space, 3725 gives 01h 02m, 125 gives 02m 05s and 45 gives 45s.
        /// </summary>
        public static string GetTimeStringFromSeconds(int seconds)
        {
            var ti = TimeSpan.FromSeconds(seconds);
            // Zero and negative inputs fall through to the seconds-only form.
            if (ti.Days > 0)
            {
                return string.Format("{0:D2}d {1:D2}h ", ti.Days, ti.Hours);

            }
            else if (ti.Hours > 0)
                return string.Format("{0:D2}h {1:D2}m", ti.Hours, ti.Minutes);
            else if (ti.Minutes > 0)
                return string.Format("{0:D2}m {1:D2}s", ti.Minutes, ti.Seconds);
            else
                return string.Format("{0:D2}s", ti.Seconds);
           
        }

	}
}
