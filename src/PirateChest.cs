/*
 * Adds nothing to ThimbleItem and behaves as that base class.
 */
using UnityEngine;

public class PirateChest : ThimbleItem
{
}
