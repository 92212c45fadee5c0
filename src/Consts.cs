/// <summary>
/// Shared constants. Stage types are ints because Stage.stageType is an int switched on directly.
/// </summary>
public static class Consts {

	public static class StageType {
		public const int DONUT = 0;
		public const int TARGET = 1;
		public const int PURPPY = 2;
	}
}
