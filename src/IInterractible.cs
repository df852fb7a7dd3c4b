/*
 * Contract for objects that report their death and expose their GameObject.
 */
using System;
using UnityEngine;

public interface IInterractible
{
	event Action<IInterractible> OnDeath;

	GameObject ReturnGameObject();
}
