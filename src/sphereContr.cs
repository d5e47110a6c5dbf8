/*
 * A MonoBehaviour with no fields and no methods.
 */
using UnityEngine;

public class sphereContr : MonoBehaviour {
}
