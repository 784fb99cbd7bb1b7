//the version zone of the client (TKConfigurationRoot._verZone); 0 is the home zone
public enum GameVerZone
{
	VerOn = 1
}
