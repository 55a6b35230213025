/*
 * Describes one character: its identity, three stat values, and the names of the body prefab and
 * five materials used to dress it. The getters load these assets from Unity's Resources folders on
 * demand, building each path from a fixed folder prefix plus the stored name. Loaded materials are
 * cached in fields. Every setter that changes a material name clears the matching cache, so the
 * next get loads the new asset.
 */
using UnityEngine;

public class CharacterData
{
    /// <summary>
    /// Folder prefixes under Resources; each getter appends a subfolder and the asset name, so
    /// HeadMaterial with the name "x" loads "Materials/Characters/Head/x".
    /// </summary>
    private const string characterBodyPath = "Prefabs/Characters/";
    private const string characterMaterialPath = "Materials/Characters/";
    private const string equipmentMaterialPath = "Materials/Equipments/";

    private string characterID;
    private string characterName;

    /// <summary>
    /// Member names serve as asset names through ToString, so renaming a member changes which
    /// prefab CharacterBodyPrefab looks for.
    /// </summary>
    public enum BodyType
    {
        cha_body_base_1,
        cha_body_base_2,
        cha_body_base_3,
        cha_body_base_4
    }
    private BodyType bodyType;

    public enum HeadType
    {
        cha_head_1,
        cha_head_2,
        cha_head_3,
        cha_head_4,
        cha_head_5,
        cha_head_6,
        cha_head_7,
        cha_head_8,
        cha_head_9,
    }
    private HeadType headType;

    public enum HairType
    {
        cha_hair_1_T1,
        cha_hair_1_T2,
        cha_hair_1_T3,
        cha_hair_1_T4,
        cha_hair_1_T5,
        cha_hair_2_T1,
        cha_hair_2_T2,
        cha_hair_2_T3,
        cha_hair_2_T4,
        cha_hair_3_T1,
        cha_hair_3_T2,
        cha_hair_3_T3,
        cha_hair_3_T4,
        cha_hair_4_T1,
        cha_hair_4_T2,
        cha_hair_4_T3,
        cha_hair_4_T4,
        cha_hair_5_T1,
        cha_hair_5_T2,
        cha_hair_5_T3,
        cha_hair_5_T4,
        cha_hair_6_T1,
        cha_hair_6_T2,
        cha_hair_6_T3,
        cha_hair_6_T4,
        cha_hair_7_T1,
        cha_hair_7_T2,
        cha_hair_7_T3,
        cha_hair_7_T4,
        cha_hair_8_T1,
        cha_hair_8_T2,
        cha_hair_8_T3,
        cha_hair_8_T4,
        cha_hair_8_T6,
        cha_hair_9_T1,
        cha_hair_9_T2,
        cha_hair_9_T3,
    }
    private HairType hairType;

    /// <summary>
    /// Asset names, not loaded objects; each is resolved only when its getter runs.
    /// </summary>
    private string headMaterial;
    private string hairMaterial;
    private string bodyMaterial;
    private string jerseyMaterial;
    private string shoeMaterial;

    private int strength;
    private int agility;
    private int intelligent;
    private string remark;

    /// <summary>
    /// Cache for loaded materials; null means not loaded yet or the last load failed.
    /// </summary>
    private Material headMat;
    private Material hairMat;
    private Material bodyMat;
    private Material jerseyMat;
    private Material shoeMat;

    public CharacterData(string characterID, string characterName, BodyType bodyType, HeadType headType, HairType hairType,
        string bodyMaterial, string headMaterial, string hairMaterial, string jerseyMaterial, string shoeMaterial, int strength, int agility, int intelligent, string remark)
    {
        // Shares SetCharacterData, so construction and later resets assign the same fields and
        // clear the same caches.
        this.SetCharacterData(characterID, characterName, bodyType, headType, hairType, bodyMaterial, headMaterial, hairMaterial, jerseyMaterial, shoeMaterial, strength, agility, intelligent, remark);
		
    }
    public string CharacterID
    {
        get { return characterID; }
    }
    public string CharacterName
    {
        get { return characterName; }
    }
    public string CharacterHeadType
    {
        // Returns the enum member's name, not a loaded asset.
        get { return headType.ToString(); }
    }
    public string CharacterHairType
    {
        get { return hairType.ToString(); }
    }
    public GameObject CharacterBodyPrefab
    {
        get
        {
            // Not cached: every get calls Resources.Load again. On failure it logs the error and
            // returns null, so callers must check for null.
            GameObject prefab = Resources.Load<GameObject>(characterBodyPath + bodyType.ToString());
            if (prefab == null)
            {
                Debug.LogError("CharacterData: Failed to load character body base: " + bodyType.ToString());
            }
            return prefab;
        }
    }
    public Material HeadMaterial
    {
        get
        {
            // Loads only on the first get; later gets return the cached material without loading
            // again.
            if (headMat == null)
            {
                headMat = Resources.Load<Material>(characterMaterialPath + "Head/" + headMaterial);
            }
            // A failed load leaves the cache null, so every later get tries again and logs the
            // error again.
            if (headMat == null)
            {
                Debug.LogError("CharacterData: Failed to load Head Texture: " + headMaterial);
            }
            return headMat;
        }
    }
    public Material HairMaterial
    {
        get
        {
            if (hairMat == null)
            {
                hairMat = Resources.Load<Material>(characterMaterialPath + "Hair/" + hairMaterial);
            }
            if (hairMat == null)
            {
                Debug.LogError("CharacterData: Failed to load Hair Texture: " + hairMaterial);
            }
            return hairMat;
        }
    }
    public Material BodyMaterial
    {
        get
        {
            if (bodyMat == null)
            {
                bodyMat = Resources.Load<Material>(characterMaterialPath + "Body/" + bodyMaterial);
            }
            if (bodyMat == null)
            {
                Debug.LogError("CharacterData: Failed to load Body Texture: " + bodyMaterial);
            }
            return bodyMat;
        }
    }
    public Material JerseyMaterial
    {
        get
        {
            if (jerseyMat == null)
            {
                // Jersey and shoe materials come from the equipment folder rather than the
                // character folder.
                jerseyMat = Resources.Load<Material>(equipmentMaterialPath + "Jersey/" + jerseyMaterial);
            }
            if (jerseyMat == null)
            {
                Debug.LogError("CharacterData: Failed to load Jersey Texture: " + jerseyMaterial);
            }
            return jerseyMat;
        }
    }
    public Material ShoeMaterial
    {
        get
        {
            if (shoeMat == null)
            {
                shoeMat = Resources.Load<Material>(equipmentMaterialPath + "Shoe/" + shoeMaterial);
            }
            if (shoeMat == null)
            {
                Debug.LogError("CharacterData: Failed to load Shoe Texture: " + shoeMaterial);
            }
            return shoeMat;
        }
    }
    public int Strength
    {
        get { return strength; }
    }
    public int Agility
    {
        get { return agility; }
    }
    public int Intelligent
    {
        get { return intelligent; }
    }

    /// <summary>
    /// Replaces every field and drops the cached materials, so the next gets load the new names.
    /// </summary>
    public void SetCharacterData(string characterID, string characterName, BodyType bodyType, HeadType headType, HairType hairType,
        string bodyMaterial, string headMaterial, string hairMaterial, string jerseyMaterial, string shoeMaterial, int strength, int agility, int intelligent, string remark)
    {
        this.characterID = characterID;
        this.characterName = characterName;
        this.bodyType = bodyType;
        this.headType= headType;
        this.hairType= hairType;
        this.bodyMaterial = bodyMaterial;
        this.headMaterial = headMaterial;
        this.hairMaterial = hairMaterial;
        this.jerseyMaterial = jerseyMaterial;
        this.shoeMaterial = shoeMaterial;
        this.strength = strength;
        this.agility = agility;
        this.intelligent = intelligent;
        this.remark = remark;
        headMat = hairMat = bodyMat = jerseyMat = shoeMat = null;
    }
    /// <summary>
    /// Changes only the three stats; names and cached materials stay as they are.
    /// </summary>
    public void SetCharacterStas(int strength,int agility, int intelligent)
    {
        this.strength = strength;
        this.agility = agility;
        this.intelligent = intelligent;
    }
    public void SetJerseyMaterial(FlagData flagData)
    {
        // Clearing the cache first makes the next JerseyMaterial get load the new name. With
        // FlagName "red" the name becomes "mat_jersey_red_1", read from
        // "Materials/Equipments/Jersey/".
        jerseyMat = null;
        jerseyMaterial = "mat_jersey_" + flagData.FlagName + "_1";
    }
    public void SetShoeMaterial(FlagData flagData)
    {
        // Same pattern as SetJerseyMaterial under the Shoe subfolder: FlagName "red" gives
        // "mat_shoe_red_1".
        shoeMat = null;
        shoeMaterial = "mat_shoe_" + flagData.FlagName + "_1";
    }
}
