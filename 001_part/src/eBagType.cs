/// <summary>
/// Names the three bag kinds: item, totem and star.
/// </summary>
public enum eBagType
{
	ItemBag,
	TotemBag,
	StarBag
}
