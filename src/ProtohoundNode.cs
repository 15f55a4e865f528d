/*
 * Nodes keep an undirected list of neighbours; ConnectTo adds the link on both sides and skips any
 * link that already exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProtohoundNode : MonoBehaviour
{ 
    public List<ProtohoundNode> connectedNodes = new List<ProtohoundNode>();

    public void ConnectTo(ProtohoundNode other)
    {
        if (!connectedNodes.Contains(other))
            connectedNodes.Add(other);

        if (!other.connectedNodes.Contains(this))
            other.connectedNodes.Add(this);
    }

}
