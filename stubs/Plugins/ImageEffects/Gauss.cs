// Stand-in for the Gaussian-blur camera effect the cameras switch on behind close-ups: only switched on and off; draws nothing.
using UnityEngine;

public class Gauss : MonoBehaviour
{
}
