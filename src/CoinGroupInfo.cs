// One group of track coins as stored in Resources/Coin/<scene>_CoinPositions: id and parallel x/y/z lists.
public class CoinGroupInfo
{
	public int id;
	public double[] x_s;
	public double[] y_s;
	public double[] z_s;
}
