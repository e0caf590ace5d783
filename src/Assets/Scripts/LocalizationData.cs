/*
 * Serializable array of key and value string pairs that Unity can serialize together.
 */
using System;
using UnityEngine;
 
[System.Serializable]
public class LocalizationData
{
	[SerializeField] public LocalizationItem[] items;
}
 
[System.Serializable]
public class LocalizationItem
{
	[SerializeField] public  string key;
	[SerializeField] public  string value;	
}
