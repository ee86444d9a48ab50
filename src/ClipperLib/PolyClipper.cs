namespace ClipperLib
{
  /// <summary>
  /// Passed to the clipper to choose the boolean operation between subject and clip polygons.
  /// </summary>
  public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
  public enum PolyType { ptSubject, ptClip };
  //By far the most widely used winding rules for polygon filling are
  //EvenOdd & NonZero (GDI, GDI+, XLib, OpenGL, Cairo, AGG, Quartz, SVG, Gr32)
  //Others rules include Positive, Negative and ABS_GTR_EQ_TWO (only in OpenGL)
  //see http://glprogramming.com/red/chapter11.html
  public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };

  /// <summary>
  /// Corner style used when offsetting paths; jtMiter may need a limit on spike length.
  /// </summary>
  public enum JoinType { jtSquare, jtRound, jtMiter };
  /// <summary>
  /// etClosedPolygon offsets only one side of the path, while the open types add caps at both ends.
  /// </summary>
  public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };
}
