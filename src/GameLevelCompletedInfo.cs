// Saved result of one level: whether it was completed and how many stars it gave.
public class GameLevelCompletedInfo {
	
	public bool completed = false;
	public int numStars = 0;
	
	public void Set(bool _completed, int _numStars) {
		completed = _completed;
		numStars = _numStars;
	}
}
