using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Stores the current track pieces and provides sorting and bending functionalities to offer a much easier track creation.
/// </summary>
public class TrackBend : FoxBase
{

	/* Flat-X-Axis
	 * world.position.x = sin(yaw) * radius
	 * world.position.z = cos(yaw) * radius
	 */

	#region Member
	/// <summary>
	/// The curve radius defines the horizontal curve radius for bending. If set to 0 the track stays straight.
	/// </summary>
	public float CurveRadius = 50f;
	
	/// <summary>
	/// Defines if track bending should happen immediately on game start or at track rebuild.
	/// </summary>
	public bool BendAtRuntime = false;
	
	/// <summary>
	/// Defines the kind of child sorting if the parent should contain something else than just track pieces.
	/// </summary>
	public BendSortMode SortMode = BendSortMode.Position;
	
	/// <summary>
	/// The number of track pieces to stay straight until the bending starts.
	/// </summary>
	public int NumberOfStraightDivisions = 5;
	
	/// <summary>
	/// The elevation rotation per track piece.
	/// </summary>
	public float ElevationAngle = .5f;
	
	/// <summary>
	/// The vertical bending axis in world coordinates.
	/// </summary>
	public Vector3 UpAxis = new Vector3(0, 1, 0);

	/// <summary>
	/// The horizontal bending axis in world coordinates.
	/// </summary>
	public Vector3 BendAxis = new Vector3(1, 0, 0);
	
	/// <summary>
	/// The segment width in relation to the bending calculation. It is used to calculate the inner track dimension: when
	/// a section had a radius of 50 and a width of 3, the innermost segment part will have a radius of 48.5 (bendsize/2)
	/// and an outer radius of (bendsize/2+3) thus effectivly changing the width of the segment.
	/// </summary>
	public float SectionWidth = 3f;
	
	/// <summary>
	/// The barrier height to shift the pivot positin accordingly.Used when track pieces have barriers modeled.
	/// </summary>
	public float BarrierHeight = .25f;
	
	/// <summary>
	/// Determines if the radius offset is used for calculation or not.
	/// The offset equals the calculated center difference of center line of the segment to its outter border divided by 2
	/// to bend to the middle.
	/// </summary>
	public bool UseOffset
	{
		// The offset applies only for a negative radius; Curve turns this into a factor of 0 or 1.
		get { return CurveRadius < 0; }
	}
	
	/// <summary>
	/// Sort mode defines which sorting method is used to order the track elements.
	/// </summary>
	public enum BendSortMode
	{
		Position = 0,
		Name = 1,
	}
	
	private Vector3 OriginalPos;
	private Vector3 CalculatedOffset;
	List<Transform> Children;
	#endregion

	/// <summary>
	/// Whatever SortMode is set, this list is always sorted by z position, and Curve runs before it
	/// is collected.
	/// </summary>
	private void Init ()
	{
		if (BendAtRuntime)
		{
			Curve();
		}
		
		Children = new List<Transform>();
		
		// add children
		for (int i = 0; i < transform.childCount; i++)
		{
			Children.Add(transform.GetChild(i));
		}
		
		Children.Sort(PositionComparison);
	}

	/// <summary>
	/// translates all child elements of this bender to the given offset starting at the given base position.
	/// Corrects the rotation afterwards.
	/// </summary>
	/// <param name='offset'>
	/// Translation offset.
	/// </param>
	/// <param name='offsetRot'>
	/// Rotation offset.
	/// </param>
	/// <param name='basePos'>
	/// Base position.
	/// </param>
	/// <param name='baseRot'>
	/// Base rotation.
	/// </param>
	public void Translate (Vector3 offset, Vector3 offsetRot, Vector3 basePos, Quaternion baseRot)
	{
		StartCoroutine(TranslateAsync(offset, offsetRot, basePos, baseRot));
	}
	
	/// <summary>
	/// Only offsetRot.y is used. One child moves per frame, then one is reparented per frame, so
	/// the full move spans two frames per child.
	/// </summary>
	private IEnumerator TranslateAsync (Vector3 offset, Vector3 offsetRot, Vector3 basePos, Quaternion baseRot) 
	{
		if (Children == null)
		{
			Init();
		}
		
		foreach (Transform child in Children)
		{
			// Detaching first keeps the children in place while the bender is moved below.
			child.parent = null;

			// Defines the Turning direction
			child.RotateAround(transform.position, Vector3.up, offsetRot.y);
			child.Translate(offset, Space.World);
			
			yield return new WaitForEndOfFrame();
		}

		transform.rotation = baseRot;
		
		// This throws when the bender has no children. Children[0] is the child with the lowest z
		// when Init ran.
		transform.position = Children[0].position;
		
		foreach (Transform child in Children)
		{
			child.parent = transform;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Calculates the horizonal bending of the track by translating and rotating the sorted child elements radial.
	/// </summary>
	public void Curve ()
	{
		// collect children
		List<Transform> children = new List<Transform>();

		for (int i = 0; i < transform.childCount; i++)
		{
			children.Add(transform.GetChild(i));
		}
		
		// sort children
		switch (SortMode)
		{
			case BendSortMode.Position:
				children.Sort(PositionComparison);
				break;
				
			case BendSortMode.Name:
				children.Sort(NameComparison);
				break;
		}
		
		OriginalPos = transform.position;
		// Children are placed in world space around the origin. Restoring OriginalPos at the end
		// moves them all along with the bender.
		transform.position = Vector3.zero;
		
		// its necessary to rotate around a vector,
		// which displaces the segment to the spot were the curve should start from 
		// every step
		Vector3 rotationStep = BendAxis * CurveRadius;
		
		// rotaion angle = atan(m)
		float angle = (Mathf.Atan(1 / CurveRadius) * Mathf.Rad2Deg);
	
		// translation offset while "turning" the corner, calculated from the right angle
		float offset = Mathf.Tan(angle * Mathf.Deg2Rad) * SectionWidth * Convert.ToInt32(UseOffset);
		
		// Defines the flat turning translation
		CalculatedOffset = new Vector3(0, 0, offset);
	
		int j = 0;
		int straightDivCount = 0;

		foreach (Transform child in children)
		{
			if (CurveRadius == 0)
			{
				child.rotation = Quaternion.identity;
				child.position = new Vector3(0, 0, j + straightDivCount);
			}
			else
			{
				// calculate translation only once and add to position every segment somehow
				child.position = new Vector3(0, 0, offset * j);
				
				child.rotation = Quaternion.identity;
	
				// build temp vector from axis
				rotationStep = BendAxis * (CurveRadius - offset * j);

				// make it turn
				child.RotateAround(rotationStep, UpAxis, angle * j);
				
				// Each frozen piece is pushed one more unit forward along its own heading.
				child.Translate(0, 0, 1 * straightDivCount, Space.Self);
			}
			
			// j stops once it reaches Count - NumberOfStraightDivisions. For example, with 10
			// pieces and 5 divisions, pieces 5 to 9 keep angle 5 × angle and are spaced 0 to 4
			// units forward.
			if (j < children.Count - NumberOfStraightDivisions)
			{
				j++;
			}
			else
			{
				straightDivCount++;
			}
		}

		transform.position = OriginalPos;
	}
	
	/// <summary>
	/// Calculates the vertical bending of the track by rotating the sorted child elements radial.
	/// </summary>
	public void Elevate ()
	{
		// collect children
		List<Transform> children = new List<Transform>();

		for (int i = 0; i < transform.childCount; i++)
		{
			children.Add(transform.GetChild(i));
		}
		
		// sort children
		switch (SortMode)
		{
			case BendSortMode.Position:
				children.Sort(PositionComparison);
				break;
				
			case BendSortMode.Name:
				children.Sort(NameComparison);
				break;
		}
		
		int pieceIndex = 0;
		Transform previous = null;

		foreach (Transform child in children)
		{
			if (previous != null)
			{
				child.position = previous.position;
				child.Translate(previous.TransformDirection(new Vector3(0, 0, 1)), Space.World);
				// CalculatedOffset comes from the last Curve call and is zero before Curve has
				// run.
				child.Translate(CalculatedOffset, Space.Self);
			}
			
			previous = child;

			float elevation = ElevationAngle;
			// The pitch rises towards the middle and falls back, as a multiple of ElevationAngle.
			// For example, 6 pieces get multipliers 0,1,2,2,1,0 and 5 pieces 0,1,2,1,0.
			int offset = (children.Count / 2) - (pieceIndex + 1);
			int multiplier = offset >= 0 ? pieceIndex : children.Count - 1 - pieceIndex;

			// Rotate adds to the current pitch, so running this again stacks the elevation.
			child.Rotate(elevation * multiplier, 0, 0);
			pieceIndex++;
		}
	}
		
	/// <summary>
	/// Z-position sorting.
	/// </summary>
	public static int PositionComparison (Transform first, Transform second)
	{
		// List.Sort is unstable, so pieces with equal z may end up in any order.
		return first.position.z.CompareTo(second.position.z);
	}
		
	/// <summary>
	/// Name sorting.
	/// </summary>	
	private int NameComparison (Transform first, Transform second)
	{
		// The comparison is culture-sensitive and character by character, so "10" sorts before
		// "2".
		return first.name.CompareTo(second.name);
	}

}
