/*
 * Level lighting asset holding sun rotation, sun and base colors, sky mode and sun, bounce and
 * ambient intensities, all read-only through getters. BaseManagementScreen uses BaseColor as the
 * ambient light and AmbientIntensity as its intensity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelSettingData", menuName = "Player Level Settings")]
public class PlayerLevelSetting : ScriptableObject
{
    [Tooltip("Control shadow direction")]
    [SerializeField]
    private Quaternion m_sunRotation = Quaternion.identity;

    public Quaternion SunRotation
    {
        get
        {
            return m_sunRotation;
        }
    }

    [Tooltip("The brighest color")]
    [SerializeField]
    private Color m_sunColor = Color.white;

    public Color SunColor
    {
        get
        {
            return m_sunColor;
        }
    }


    [Tooltip("The darkest color")]
    [SerializeField]
    private Color m_baseColor = Color.black;

    public Color BaseColor
    {
        get
        {
            return m_baseColor;
        }
    }

    [SerializeField]
    private SkyBoxMode m_skyBox;

    public SkyBoxMode SkyBox
    {
        get
        {
            return m_skyBox;
        }
    }


    [Tooltip("Sun intensity")]
    [SerializeField]
    private float m_sunIntensity;

    public float SunIntensity
    {
        get
        {
            return m_sunIntensity;
        }
    }


    [SerializeField]
    [Tooltip("Bounce intensity")]
    private float m_bounceIntensity;

    public float BounceIntensity
    {
        get
        {
            return m_bounceIntensity;
        }
    }


    [Tooltip("Ambient intensity")]
    [SerializeField]
    private float m_ambientIntensity;

    public float AmbientIntensity
    {
        get
        {
            return m_ambientIntensity;
        }
    }
}
