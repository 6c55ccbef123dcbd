/*
 * Serializable pairing of a bone name with a SendDamage component.
 */
using UnityEngine;
using System;

[Serializable]
public class SendDamageInfo {
	public string boneToAttach;
	public SendDamage sendDamage;
}
