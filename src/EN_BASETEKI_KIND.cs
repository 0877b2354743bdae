/// <summary>
/// Twenty base kinds, BASE1 to BASE20, numbered 0 to 19 in declaration order.
/// </summary>
public enum EN_BASETEKI_KIND
{
    BASE1,
    BASE2,
    BASE3,
    BASE4,
    BASE5,
    BASE6,
    BASE7,
    BASE8,
    BASE9,
    BASE10,
    BASE11,
    BASE12,
    BASE13,
    BASE14,
    BASE15,
    BASE16,
    BASE17,
    BASE18,
    BASE19,
    BASE20
}
