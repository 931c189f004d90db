/*
 * Holds back emission on all child particle systems for one frame, then re-enables and plays them
 * together.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;
	void Awake()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in systems)
			ps.enableEmission = false;
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		foreach(ParticleSystem ps in systems) {
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
