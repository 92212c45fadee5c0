/// <summary>
/// A loading hint, shown only from minimumStage on.
/// </summary>
[System.Serializable]
public class Hint {
	public int minimumStage;
}
