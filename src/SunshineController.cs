/*
 * Empty behaviour; only its object's active state is checked here.
 */
using UnityEngine;

public class SunshineController : MonoBehaviour
{
}
