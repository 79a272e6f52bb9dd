/*
 * Plain data for drawing: a visual object groups an ordered list of element definitions, each
 * giving a cell, type, suffix, offsets, scale, depth offset and color.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
	public class VisualElementDefinition
	{
		public Cell cell;
		public string type;
		public string suffix;
		public int offsetX;		
		public int offsetY;
		public float scale;
		public float zOffset;
		public Color color;
		
		public VisualElementDefinition()
		{
		}
	}
	
	public class VisualObjectDefinition
	{
		public string id;
		public List<VisualElementDefinition> elements;
		
		public VisualObjectDefinition()
		{
			elements = new List<VisualElementDefinition>();
		}
	}
}
