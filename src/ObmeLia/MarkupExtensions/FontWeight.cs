/*
 * Nine font weights, W100 to W900, numbered 0 to 8 in order.
 */
namespace ObmeLia.MarkupExtensions;

public enum FontWeight
{
    W100 = 0,
    W200,
    W300,
    W400,
    W500,
    W600,
    W700,
    W800,
    W900
}
