/*
 * Wraps one string id; the Serializable attribute lets Unity save it inside other objects.
 */
using UnityEngine;

[System.Serializable]
public class LocaleItem
{
    public string m_id;

    public LocaleItem(string id) {
        m_id = id;
    }
}
