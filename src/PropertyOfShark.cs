/*
 * Per-shark data read by the merge, egg and ocean-income code.
 */
using UnityEngine;

public class PropertyOfShark : MonoBehaviour
{
    public short level = 0;
    public short coins = 0;
    public short oceanLevel;
}
