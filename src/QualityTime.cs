/*
 * Hooks Unity's per-camera pre-render callback but runs no code in it.
 */
using UnityEngine;

public class QualityTime : MonoBehaviour 
{

	void OnPreRender () {


	}
}
