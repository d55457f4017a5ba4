/*
 * Builds behavior trees from XML elements and evaluates them depth-first against one actor. Each
 * element name picks a node type: Condition nodes look up a registered Precondition, and Action
 * nodes carry the AIState they set. The same InputParameter and OutputParameter pass down the
 * whole tree, so a Condition's param and an Action's state are visible to the nodes evaluated
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BTEngine
{
    public class BTNManager
    {
        public abstract class Precondition
        {
            public abstract bool isTrue(InputParameter _input, OutputParameter _output);
        }

        public enum ENodeType
        {
            Selector,
            Sequence,
            Condition,
            Action,
        }

        public class BTNode
        {
            public ENodeType mType;
            public List<BTNode> mChildren = new List<BTNode>();
            public Precondition mPrecondition;
            public string mExtraParamer;
            public AIState mState;

            public bool evaluate(InputParameter _input, OutputParameter _output)
            {
                switch (mType)
                {
                    // Children run in document order, so earlier ones have priority. A Selector
                    // with no children fails and a Sequence with none succeeds.
                    case ENodeType.Selector:
                        foreach (BTNode child in mChildren)
                        {
                            if (child.evaluate(_input, _output)) return true;
                        }
                        return false;
                    case ENodeType.Sequence:
                        foreach (BTNode child in mChildren)
                        {
                            if (!child.evaluate(_input, _output)) return false;
                        }
                        return true;
                    case ENodeType.Condition:
                        _input.mExtraParamer = mExtraParamer;
                        return mPrecondition.isTrue(_input, _output);
                    default:
                        // Actions always succeed and write the state at once, so a state set
                        // before a later Condition fails in the same Sequence is not undone.
                        _output.mState = mState;
                        _input.mSelf.curState = mState;
                        return true;
                }
            }
        }

        public static BTNode createNode(XmlElement _elem)
        {
            BTNode node = new BTNode();
            // Element names must match an ENodeType name exactly, or Enum.Parse throws.
            node.mType = (ENodeType)Enum.Parse(typeof(ENodeType), _elem.Name);
            if (node.mType == ENodeType.Condition)
            {
                int id = (int)Enum.Parse(typeof(EBTPreCondID), _elem.GetAttribute("id"));
                // The parsed id is negated before lookup, so the precondition must be registered
                // under the negated value.
                node.mPrecondition = ExtraInfo.Instance.getPrecondition(-id);
                node.mExtraParamer = _elem.GetAttribute("param");
            }
            else if (node.mType == ENodeType.Action)
            {
                node.mState = (AIState)Enum.Parse(typeof(AIState), _elem.GetAttribute("state"));
            }

            foreach (XmlNode child in _elem.ChildNodes)
            {
                if (child is XmlElement)
                {
                    node.mChildren.Add(createNode((XmlElement)child));
                }
            }
            return node;
        }
    }
}
