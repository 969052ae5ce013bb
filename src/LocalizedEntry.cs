/*
 * Holds one string id; without Serializable, Unity won't save it as a field.
 */
using UnityEngine;

public class LocalizedEntry
{
    public string m_id;

    public LocalizedEntry(string id) {
        m_id = id;
    }
}
