/*
 * Asset that holds the list of selectable avatars, each an ID paired with a sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserAvatar : ScriptableObject
{
	public List<AvatarImages> lst_avatarImages = new List<AvatarImages>();
}

[System.Serializable]
public class AvatarImages
{
	public int avatarId;
	public Sprite avatarImage;
}
