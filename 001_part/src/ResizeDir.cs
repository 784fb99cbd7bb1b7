//JalralinReSize 的拉伸方向
public enum ResizeDir
{
	width,
	height,
	both,
}
