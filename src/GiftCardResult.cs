/*
 * Carries a success flag and a diamond count together as one result.
 */
using UnityEngine;

public class GiftCardResult
{
    public bool _success;
    public int _diamond_count;
}
