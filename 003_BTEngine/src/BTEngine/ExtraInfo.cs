/*
 * A singleton registry of Precondition instances keyed by id, which BTNManager queries while
 * building Condition nodes.
 */
using System;
using System.Collections.Generic;

namespace BTEngine
{
    public class ExtraInfo
    {
        private static ExtraInfo _inst;
        public static ExtraInfo Instance
        {
            get
            {
                if (_inst == null)
                {
                    // Assigned before the scan, so any constructor run below that calls Instance
                    // gets this same object and does not start another scan. The instances created
                    // here are not kept; an entry reaches the table only through register.
                    _inst = new ExtraInfo();
                    foreach (Type t in typeof(ExtraInfo).Assembly.GetTypes())
                    {
                        if (t.IsSubclassOf(typeof(BTNManager.Precondition)) && !t.IsAbstract)
                        {
                            Activator.CreateInstance(t);
                        }
                    }
                }
                return _inst;
            }
        }

        private Dictionary<int, BTNManager.Precondition> _preconditions = new Dictionary<int, BTNManager.Precondition>();

        public void register(int id, BTNManager.Precondition precondition)
        {
            _preconditions[id] = precondition;
        }

        public BTNManager.Precondition getPrecondition(int id)
        {
            // Throws KeyNotFoundException for an unregistered id.
            return _preconditions[id];
        }
    }
}
