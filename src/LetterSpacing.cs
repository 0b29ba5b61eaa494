/*
 * Widens the gaps between characters of a sibling Text by shifting each character's six vertices
 * right in the UI vertex stream, after the normal mesh is built. Setting spacing marks the
 * graphic's vertices dirty, so Unity rebuilds the mesh and calls ModifyMesh again. The shift grows
 * with each character's position in its line, and the alignment pulls it back so centered and
 * right-aligned lines keep their anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Put me on a Text object to give it more spacing between text characters.
/// </summary>
[AddComponentMenu( "UI/Effects/Letter Spacing", 14 )]
public class LetterSpacing : BaseMeshEffect
{
	[SerializeField]
	private float m_spacing = 0f;

	protected LetterSpacing()
	{}

	#region Properties

	public float spacing
	{
		get { return m_spacing; }
		set
		{
			// Skipping equal values avoids a needless mesh rebuild.
			if( m_spacing == value ) return;

			m_spacing = value;

			if( graphic != null )
				graphic.SetVerticesDirty();
		}
	}

	#endregion

	public override void ModifyMesh( VertexHelper helper )
	{
		if( !IsActive() || helper.currentVertCount == 0 )
		{
			return;
		}
		
		List<UIVertex> verts = new List<UIVertex>();
		helper.GetUIVertexStream( verts );
		
		Text text = GetComponent<Text>();
		if( text == null )
		{
			Debug.LogWarning( "LetterSpacing: Missing Text component" );
			return;
		}
		string[] splits = text.text.Split( '\n' );

		// Spacing is in hundredths of the font size: spacing 10 at font size 20 moves each next
		// character 2 units further.
		float xOffset = spacing * text.fontSize / 100;
		float anchorOffset = 0.0f;
		int currentVertextIndex = 0;
		switch( text.alignment )
		{
		case TextAnchor.UpperLeft:
		case TextAnchor.MiddleLeft:
		case TextAnchor.LowerLeft:
		{
			anchorOffset = 0.0f;
			break;
		}
		case TextAnchor.UpperCenter:
		case TextAnchor.MiddleCenter:
		case TextAnchor.LowerCenter:
		{
			anchorOffset = 0.5f;
			break;
		}
		case TextAnchor.UpperRight:
		case TextAnchor.MiddleRight:
		case TextAnchor.LowerRight:
		{
			anchorOffset = 1.0f;
			break;
		}
		}
		for( int j = 0; j < splits.Length; j++ )
		{
            string line = splits[j];

			// Pulls the line back by the alignment's share of its total widening: a centered
			// 5-character line gives (5-1)*2*0.5 = 4, so its characters move -4, -2, 0, 2, 4.
			float totalOffset = ( line.Length - 1 ) * xOffset * anchorOffset;
            for( int i = 0; i < line.Length; i++ )
            {
				// Each character uses six consecutive vertices (two triangles) in the stream.
				int index = currentVertextIndex * 6;
				int index1 = currentVertextIndex * 6 + 1;
				int index2 = currentVertextIndex * 6 + 2;
				int index3 = currentVertextIndex * 6 + 3;
				int index4 = currentVertextIndex * 6 + 4;
				int index5 = currentVertextIndex * 6 + 5;
				if( index3 > verts.Count - 1 )
				{
					return;
				}
			
				UIVertex v1 = verts[ index ];
				UIVertex v2 = verts[ index1 ];
				UIVertex v3 = verts[ index2 ];
				UIVertex v4 = verts[ index3 ];
				UIVertex v5 = verts[ index4 ];
				UIVertex v6 = verts[ index5 ];
			
				Vector3 offset = Vector3.right * ( xOffset * i - totalOffset );
				v1.position += offset;
				v2.position += offset;
				v3.position += offset;
				v4.position += offset;
				v5.position += offset;
				v6.position += offset;
			
				verts[ index ] = v1;
				verts[ index1 ] = v2;
				verts[ index2 ] = v3;
				verts[ index3 ] = v4;
				verts[ index4 ] = v5;
				verts[ index5 ] = v6;

				currentVertextIndex++;
            }
			// Counts one extra character slot per line for the '\n' that Split removed.
			currentVertextIndex++;
		}

		helper.AddUIVertexTriangleStream( verts );
	}
}
