/*
 * Keeps, per key, a sprite frame array and its named animation ranges, filled from two sides:
 * SetSprites stores frames, and Load reads animation ranges from the spritesheet nodes of a graph.
 * Either setter updates an existing entry or creates a new one, so frames and animations may
 * arrive in either order. Only SetSprites announces the key on the message bus.
 */
using System;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using System.Collections.Generic;
using Ionic.Zlib;
using GalsaNia.Core.Resources;
using UnityEngine;

public class SpriteArrayRepository : GalsaNia.Core.Resources.Definitions<string, SpriteArrayDefintion>, IGraphLoader
{
  private IMessageBus _messageBus;

  public SpriteArrayRepository(IMessageBus messageBus)
  {
    _messageBus = messageBus;
  }

  internal void SetSprites(string p, Sprite[] sprites)
  {
    if (Contains(p))
    {
      GetEntry(p).frames = sprites;
    }
    else
    {
      // A new entry gets one default "idle" animation covering the whole array; for 12 sprites
      // that is StartFrame 0 and EndFrame 12. An existing entry keeps its animations and only has
      // its frames replaced.
      AddDefinition(p, new SpriteArrayDefintion()
        {
          name = p,
          frames = sprites,
          animations = new AnimationDefinition[]{new AnimationDefinition() {Name = "idle", StartFrame = 0, EndFrame = sprites.Length}}
        });
    }
    _messageBus.Publish<global::ResourceMessage>(new global::ResourceMessage(this, p));
  }

    public void SetAnimationDefinitions(string p, AnimationDefinition[] animationDefinitions)
    {
        if (Contains(p))
        {
            GetEntry(p).animations = animationDefinitions;
        }
        else
        {
            AddDefinition(p, new SpriteArrayDefintion()
                {
                    name = p,
                    animations = animationDefinitions
                });
        }
    }

    public void Load(IGraphSerializer element)
    {
        foreach (var graphSerializer in element.GetChildNodes("spritesheet"))
        {
            LoadElement(graphSerializer);
        }
    }

    private void LoadElement(IGraphSerializer spriteSheetNode)
    {
        string id= spriteSheetNode.GetAttribute("id", string.Empty);

        var node = spriteSheetNode.GetChildNode("animations");

        List<AnimationDefinition> animationDefinitions = new List<AnimationDefinition>();

        if (node != null)
        {
            foreach (var graph in node.GetChildNodes("*"))
            {
                string name=graph.Name;
                string pos=graph.Text;
                // Each child element's name becomes the animation name and its text gives the
                // range, so "3-7" yields StartFrame 3 and EndFrame 7; text with no dash, or with
                // non-numeric parts, makes the indexing or int.Parse throw.
                string[] aStrings = pos.Split(new char[] {'-'});
                animationDefinitions.Add(new AnimationDefinition(){Name = name,StartFrame = int.Parse(aStrings[0]), EndFrame = int.Parse(aStrings[1])});
            }
        }

        SetAnimationDefinitions(id,animationDefinitions.ToArray());
    }
}
