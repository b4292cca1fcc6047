/*
 * Empty behaviour; Scene counts active objects carrying it as piles.
 */
using UnityEngine;

public class CrapAnimController : MonoBehaviour
{
}
