/*
 * Declares two internal enums, Direction and EdgeSide, each valued 0 and 1.
 */
namespace ClipperLib
{
  enum Direction { dRightToLeft, dLeftToRight };
  enum EdgeSide { esLeft, esRight };
}
