namespace MGB{
	/// <summary>
	/// One named motion: its key poses, played in order and looped.
	/// </summary>
	public struct MotionData
	{
		public string name;
		public PoseData[] poses;
	}
}
