/*
 * Stores Unity sprites by key and publishes a ResourceMessage naming the key after each addition,
 * so listeners learn when it becomes available.
 */
using GalsaNia.Core.Messages;
using Ionic.Zlib;
using GalsaNia.Core.Resources;
using UnityEngine;

  public class SpriteRepository : Definitions<string ,Sprite>
{
  private IMessageBus _messageBus;

  public SpriteRepository(IMessageBus messageBus)
  {
    _messageBus = messageBus;
  }

  internal void Add(string p, Sprite sprite)
  {
    AddDefinition(p, sprite);
    _messageBus.Publish<ResourceMessage>(new ResourceMessage(this, p));
  }
}
