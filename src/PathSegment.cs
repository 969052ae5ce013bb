/// <summary>
/// Pairs a target PathNode with one PathNode.Connection, as a value type.
/// </summary>
public struct PathSegment
{
    public PathNode m_target;
    public PathNode.Connection m_connection;
}
