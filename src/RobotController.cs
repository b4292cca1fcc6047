/*
 * Holds the ban flag and upgrade count that Scene and the tests read.
 */
using UnityEngine;

public class RobotController : MonoBehaviour
{
    public bool Banmode;
    public int Upgrade;
}
