/*
 * Plain value types for a character (hair sets, clothes and part textures), per-frame pose angles
 * and motion lists. MGBChara nests the others: an array of FaceSet, an array of MGBClothes and one
 * PartsFormats in its datail field. MotionJson wraps an array of MotionData entries. Every member
 * is a public field with no logic, and as structs they are copied on assignment.
 */
using LitJson;
using UnityEngine;
namespace MGB
{
	public struct FaceSet
	{
		public string backHairTexName;
		public string backHairMorphTexName;
		public string frontHairTexName;
		public string frontHairMorphTexName;
		public bool crampFront;
		public int rot;
	}
	public struct MGBChara
	{
		public Extensions extensions;
		public FaceSet[] hairSets;
		public MGBClothes[] clothes;
		public PartsFormats datail;
		public string name;		
	}
	public struct MGBClothes
	{
		public string frontTexName;
		public string backTexName;
		public string morphFrontTexName;
		public string morphBackTexName;
		public string widthMapTexName;
		public string sideMapTexName;
		public int depth;
		public int pattern;
		public bool useSpaceBone;
	}
	/// <summary>
	/// Only Body is given a value and the rest follow in order, so LeftArm is 1, RightArm 2,
	/// LeftLeg 3 and RightLeg 4.
	/// </summary>
	public enum CylPattern
	{			
		Body=0,
		LeftArm,
		RightArm,			
		LeftLeg,
		RightLeg
	}
	public struct MotionJson
	{
		public MotionData[] data;
	}
	public struct PartsFormats
	{
		public string faceTexName;
		public int[] faceRots;
		public int faceV;
		public string legsTexName;
		public int[] legsRots;
		public string handsTexName;
		public int handsH;
	}
	public struct PoseData
	{
		public int speed;
		public int waitMS;
		public int masRotY;
		public int masRotZ;
		public int earthX;
		public int hipX;
		public int leftHand1Y;
		public int leftHand1Z;
		public int leftHand2Y;
		public int leftHand2Z;
		public int rightHand1Y;
		public int rightHand1Z;
		public int rightHand2Y;
		public int rightHand2Z;
		public int leftLeg1X;
		public int leftLeg1Y;
		public int leftLeg1Z;
		public int leftLeg2X;
		public int rightLeg1X;
		public int rightLeg1Y;
		public int rightLeg1Z;
		public int rightLeg2X;
		public int neckX;
		public int offSetY;
		public int offSetX;
		public int neckOffset;
		public int leftLegOffset;
		public int rightLegOffset;
		public bool rotSoon;
	}
}
