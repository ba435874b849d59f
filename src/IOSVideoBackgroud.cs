/*
 * Empty behaviour; Unity requires a Camera on any object it is attached to.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class IOSVideoBackgroud : MonoBehaviour
{

}
