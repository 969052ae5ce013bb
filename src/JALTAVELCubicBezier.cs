/*
 * Evaluates a cubic Bezier curve in polynomial form. SetPoints stores the four control points and
 * precomputes the coefficients that Evaluate uses. If the public point fields are set directly,
 * CalculateCoefficients must be called before Evaluate.
 */
using UnityEngine;

public class JALTAVELCubicBezier
{
    public Vector3 m_startPosition;
    public Vector3 m_startTangent;
    public Vector3 m_endTangent;
    public Vector3 m_endPosition;

    protected Vector3 m_a;
    protected Vector3 m_b;
    protected Vector3 m_c;

    public void SetPoints(
        Vector3 startPosition,
        Vector3 startTangent,
        Vector3 endTangent,
        Vector3 endPosition)
    {
        m_startPosition = startPosition;
        m_startTangent = startTangent;
        m_endTangent = endTangent;
        m_endPosition = endPosition;

        CalculateCoefficients();
    }

    public Vector3 Evaluate(float t)
    {
        t = Mathf.Clamp01(t);

        return m_a * t * t * t + 
            m_b * t * t +
            m_c * t + 
            m_startPosition;
    }

    public void CalculateCoefficients()
    {
        m_c = 3.0f * (m_startTangent - m_startPosition);
        m_b = 3.0f * (m_endTangent - m_startTangent) - m_c;
        m_a = m_endPosition - m_startPosition - m_c - m_b;
    }
}
