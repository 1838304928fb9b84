/// <summary>
/// One level of a maps file: block types by row and column, the bomb queue, the score line and
/// the x and z of the three star collectibles.
/// </summary>
public class Level {
	public int[,] map = new int[5, 7];
	public int[] bombs = new int[7];
	public int[] stars = new int[2];
	public float[,] collectibles = new float[3, 2];
}
