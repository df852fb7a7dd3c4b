/*
 * Serializable data for one mission that TaskController reads; radius 0 means no zone, and time
 * starts a timer for kill and surviveTime quests.
 */
using System;
using UnityEngine;

[Serializable]
public class Task
{
	public Transform position;

	public float radius;

	public int reward;

	public string special_name;

	public string description;

	public int copAggroLvL;

	public QuestType questType;

	public ItemType actionRequired;

	public int quantityActionRequired;

	public ObjectSet setObjectsActiveForTask;

	public ObjectSet setObjectsInactiveForTask;

	public ObjectSet setObjectsInactiveAfterTask;

	public ObjectSet setObjectsActiveAfterTask;

	public int time;
}
