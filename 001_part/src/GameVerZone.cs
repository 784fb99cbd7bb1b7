//客户端的版本区(TKConfigurationRoot._verZone); 0为国内区
public enum GameVerZone
{
	VerOn = 1
}
