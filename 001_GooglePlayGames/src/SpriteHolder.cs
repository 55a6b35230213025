using UnityEngine;

/// <summary>
/// An asset loaded from Resources that carries one sprite (coin, effect, flag and stadium
/// pictures).
/// </summary>
public class SpriteHolder : Object
{
    public Sprite sprite;
}
