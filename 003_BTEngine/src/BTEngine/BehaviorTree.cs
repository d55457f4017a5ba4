/*
 * A lazily created singleton that parses behavior-tree XML through BTNManager.createNode and
 * caches each root under a name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BTEngine
{
    public class BehaviorTree
    {
        private static BehaviorTree _inst;
        public static BehaviorTree Instance
        {
            get
            {
                if (_inst == null) _inst = new BehaviorTree();
                return _inst;
            }
        }

        private Dictionary<string, BTNManager.BTNode> _trees = new Dictionary<string, BTNManager.BTNode>();

        public BTNManager.BTNode buildBTree(string name, byte[] xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(xml));
            BTNManager.BTNode root = BTNManager.createNode(doc.DocumentElement);
            // Building under an existing name replaces the cached tree.
            _trees[name] = root;
            return root;
        }

        public BTNManager.BTNode getBTree(string name)
        {
            BTNManager.BTNode root = null;
            // An unknown name leaves root null, so callers get null.
            _trees.TryGetValue(name, out root);
            return root;
        }
    }
}
