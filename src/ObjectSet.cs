/*
 * Serializable wrapper for a GameObject array, so Task fields can nest it.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectSet
{
	public GameObject[] objects;
}
