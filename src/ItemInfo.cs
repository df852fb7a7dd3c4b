/*
 * Holds per-item data: score value, block flag, hit sound and item type.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
    public int scores;
    public bool block;
    public string soundOnHit;
    public ItemType itemType;
}
