/*
 * Wraps loaded texture arrays in SpriteDefinitions keyed by resource name, picking mesh and
 * render-box settings from the key, then announces the key on the message bus. Keys starting with
 * "grounds" become voxel meshes. Keys starting with "enclosures" become quads with a sized render
 * box. All other keys become quads whose sizes and offsets stay zero.
 */
using System;
using GalsaNia.Core.Messages;
using Ionic.Zlib;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Resources;
using UnityEngine;

  public class TextureRepository : Definitions<string ,SpriteDefinition>
{
  private IMessageBus _messageBus;

  public TextureRepository(IMessageBus messageBus)
  {
    _messageBus = messageBus;
  }

  internal void Add(string p, Texture2D[] sprite)
  {
      if (p.StartsWith("grounds"))
      {
          AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.VOXEL
              });
      }   
      else if (p.StartsWith("enclosures"))
      {

          // The two outer-corner keys get the 2x1x2 box plus a UV offset: 0.2 on V for the south
          // corner and 0.4 on U for the west corner.
          if (p == "enclosures.enc_gras_outer_corner_s")
          {
              AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD,
                  RenderBoxSizeX = 2,
                  RenderBoxSizeY = 1,
                  RenderBoxSizeZ = 2,
                  uvOffsetX = 0,
                  uvOffsetY = 0.200f
              });
          }
          else if (p == "enclosures.enc_gras_outer_corner_w")
          {
              AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD,
                  RenderBoxSizeX = 2,
                  RenderBoxSizeY = 1,
                  RenderBoxSizeZ = 2,
                  uvOffsetX = 0.400f,
                  uvOffsetY = 0
              });
          }
          else if (p == "enclosures.enc_gras_edge_nw")
          {
              // The two edge keys use a thin 0.1 by 1 by 4 box with no UV offset.
              AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD,
                  RenderBoxSizeX = 0.1f,
                  RenderBoxSizeY = 1,
                  RenderBoxSizeZ = 4
              });
          }
          else if (p == "enclosures.enc_gras_edge_se")
          {
              AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD,
                  RenderBoxSizeX = 0.1f,
                  RenderBoxSizeY = 1,
                  RenderBoxSizeZ = 4
              });
          }
          else
          {
              // Any other enclosure key gets the standard 2x1x2 box with no offset.
              AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD,
                  RenderBoxSizeX = 2,
                  RenderBoxSizeY = 1,
                  RenderBoxSizeZ = 2              
              });
          }
      }
      else
      {
          AddDefinition(p, new SpriteDefinition()
              {
                  Textures = sprite,
                  meshType = MeshType.QUAD
              });
      }
    // Published for every key, whichever branch stored it.
    _messageBus.Publish<global::ResourceMessage>(new global::ResourceMessage(this, p));
  }
}
