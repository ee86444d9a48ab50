// Stand-in for the community MercatorProjection script: longitude and latitude in degrees to
// metres on the ellipsoidal (WGS84) Mercator projection.
using System;

public static partial class MercatorProjection
{
    const double R_MAJOR = 6378137.0;
    const double R_MINOR = 6356752.3142;

    public static double lonToX(double lon)
    {
        return R_MAJOR * lon * Math.PI / 180;
    }

    // Latitude is held within 89.5 degrees of the equator, where the projection still has a value.
    public static double latToY(double lat)
    {
        lat = Math.Min(89.5, Math.Max(lat, -89.5));
        double eccent = Math.Sqrt(1 - (R_MINOR / R_MAJOR) * (R_MINOR / R_MAJOR));
        double phi = lat * Math.PI / 180;
        double con = eccent * Math.Sin(phi);
        con = Math.Pow((1 - con) / (1 + con), eccent / 2);
        double ts = Math.Tan((Math.PI / 2 - phi) / 2) / con;
        return -R_MAJOR * Math.Log(ts);
    }
}
