/*
 * Holds one character's tuning and presentation: HumanBase.updateStats reads its movement,
 * collision, animation and sound values, and the rest covers selection data such as rarity, unlock
 * state, spawn tiles per area and seasonal availability.
 */
using Data;
using UnityEngine;

public class HumanBaseData : MonoBehaviour
{
    public string characterID;
    [SerializeField]
    public Sprite profilePicture;

    public Material[] customMaterials;
    public HumanBaseExtra[] extras;


    public float characterScale = 1;
    /// <summary>
    /// Wrapped in a Weight by HumanBase and given to the puppet as its baseline resistance.
    /// </summary>
    public float collisionResistance = 600;
    public float collisionThreshold;
    public float knockOutDistance = 0.5f;
    public HumanBase.Skills Skill = HumanBase.Skills.Jump;
    [HideInInspector]
    public Player.IdleType charSelectedAnim;
    public float runSpeed = 9;
    /// <summary>
    /// HumanBase triples this, so 180 becomes 540 degrees per second.
    /// </summary>
    public float turnSpeed = 180;

    [HideInInspector] public bool idleUseRootMotion = true;
    public bool scaredIfChased = true;
    public bool scaredIfFallWhileChased = true;
    public Player.RunTypeNormal runType;
    public Player.JumpType jumpType;

    /// <summary>
    /// Animation variants HumanBase uses after a fall, or the pair below while scared.
    /// </summary>
    public Player.RunTypeNormal runAfterFall;
    public Player.JumpType jumpAfterFall;

    public Player.RunTypeNormal runWhenScared;
    public Player.JumpType jumpWhenScared;

    public CameraEffect CameraEffect;

    public CharacterRarity rarity;

    public bool Unlocked;

    public ResourceFixedTile SpawnTileFarm;
    public ResourceFixedTile SpawnTileCity;
    public ResourceFixedTile SpawnTileMilitary;
    public ResourceFixedTile SpawnTileForest;
    public ResourceFixedTile SpawnTileHighway;

    public Character.AnnouncerData CustomAnnouncer;

    [HideInInspector] public PlayerLevelSetting levelSetting;
    public Weather weather;

    public Data.Season freeToUseSeason;
    public Data.SeasonalDate freeToUseDate;

    [SerializeField] [HideInInspector] private SoundPack m_soundPack;
    public SoundPack soundPack
    {
        get
        {
            return m_soundPack;
        }
        set
        {
            m_soundPack = value;
        }
    }
}
