/*
 * Public price comparison operators numbered 0 to 10: None is zero, followed by comparisons,
 * negated comparisons and two infinity orderings.
 */
namespace com.prideren.rapi
{
public enum PriceOperator
{
      None                     = 0
    , EqualTo                  = 1
    , LessThan                 = 2
    , GreaterThan              = 3
    , LessThanOrEqualTo        = 4
    , GreaterThanOrEqualTo     = 5
    , NotEqualTo               = 6
    , NotGreaterThan           = 7
    , NotLessThan              = 8
    , InfinityFirst            = 9
    , InfinityLast             = 10
}

}
