/*
 * A MonoBehaviour type that declares no members.
 */
using UnityEngine;

public class BuildManager : MonoBehaviour
{
}
