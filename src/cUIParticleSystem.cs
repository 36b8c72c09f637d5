/*
 * Lets a group of child particle systems be paused and resumed through their emission rate.
 * OnAwake must run first: it caches every child system, inactive ones included, with its current
 * rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class cUIParticleSystem : MonoBehaviour, IAwake
{
    public void OnAwake()
    {
        m_ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        m_nSize = m_ParticleSystems.Length;
        m_fEmissions = new float[m_nSize];

        for( int i = 0; i < m_nSize; ++i )
        {
            m_fEmissions[i] = m_ParticleSystems[i].emissionRate;
        }
    }

    public void SetEmission( bool active )
    {
        for( int i = 0; i < m_nSize; ++i )
        {
            if( active )
                m_ParticleSystems[i].emissionRate = m_fEmissions[i];
            else
            {
                // The current rate is saved before zeroing, unless it is already off, so a second
                // false call keeps the rate that a true call restores.
                if( m_ParticleSystems[i].emissionRate > 0.0f )
                    m_fEmissions[i] = m_ParticleSystems[i].emissionRate;
                m_ParticleSystems[i].emissionRate = 0.0f;
            }
        }
    }

    public ParticleSystem[] m_ParticleSystems = new ParticleSystem[0];
    public float[] m_fEmissions = new float[0];
    int m_nSize = 0;
}
