using System.Collections;

/// <summary>
/// One world's levels, in the order of its maps file.
/// </summary>
public class World {
	public ArrayList levels = new ArrayList();
}
