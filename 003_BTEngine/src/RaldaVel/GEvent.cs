/*
 * Routes events to listeners held in one static dictionary per pair of key type and delegate type.
 * A key used with one parameter type therefore never reaches listeners registered with another.
 * AddListener combines delegates under a key, Invoke calls the combined delegate when one is
 * present, and RemoveListener detaches one.
 */
using System.Collections.Generic;

namespace RaldaVel
{
    //事件管理.......
    public static class GEvent
    {
        /// <summary>
        /// Each distinct set of type arguments gets its own static instance, created when that
        /// combination is first used.
        /// </summary>
        private class Data<KeyType, DataType> : Dictionary<KeyType, DataType>
        {
            public static readonly Data<KeyType, DataType> instance = new Data<KeyType, DataType>();
        }

        public static void AddListener<Key, Par1>(Key key, VoidDelegate<Par1> onCall)
        {
            if (Data<Key, VoidDelegate<Par1>>.instance.ContainsKey(key))
            {
                Data<Key, VoidDelegate<Par1>>.instance[key] += onCall;
            }
            else
            {
                Data<Key, VoidDelegate<Par1>>.instance[key] = onCall;
            }
        }

        public static void RemoveListener<Key, Par1>(Key key, VoidDelegate<Par1> onCall)
        {
            // The key must have been added before, otherwise the dictionary indexer throws.
            // Removing the last handler leaves the key mapped to null.
            Data<Key, VoidDelegate<Par1>>.instance[key] -= onCall;
        }

        public static void Invoke<Key, Par1>(Key key, Par1 data)
        {
            VoidDelegate<Par1> onCall;

            if (Data<Key, VoidDelegate<Par1>>.instance.TryGetValue(key, out onCall))
            {
                // Needed because removing the last handler can leave a null entry.
                if (null != onCall)
                    onCall(data);
            }
        }

        public static void AddListener<Key, Par1, Par2>(Key key, VoidDelegate<Par1, Par2> onCall)
        {
            if (Data<Key, VoidDelegate<Par1, Par2>>.instance.ContainsKey(key))
            {
                Data<Key, VoidDelegate<Par1, Par2>>.instance[key] += onCall;
            }
            else
            {
                Data<Key, VoidDelegate<Par1, Par2>>.instance[key] = onCall;
            }
        }

        public static void RemoveListener<Key, Par1, Par2>(Key key, VoidDelegate<Par1, Par2> onCall)
        {
            Data<Key, VoidDelegate<Par1, Par2>>.instance[key] -= onCall;
        }

        public static void Invoke<Key, Par1, Par2>(Key key, Par1 par1, Par2 par2)
        {
            VoidDelegate<Par1, Par2> onCall;

            if (Data<Key, VoidDelegate<Par1, Par2>>.instance.TryGetValue(key, out onCall))
            {
                if (null != onCall)
                    onCall(par1, par2);
            }
        }
    }
}
