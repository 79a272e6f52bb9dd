/*
 * Bus message naming the resource key that a repository has just stored.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

public class ResourceMessage : MessageBase
{
  public ResourceMessage(object sender, string spriteName) : base(sender)
  {
    SpriteName = spriteName;
  }

  public string SpriteName { get; set; }
}
