/*
 * Converts between flat arrays and [width, height] grids in both directions, using index y*width+x
 * so rows of width cells are laid end to end.
 */
using UnityEngine;
public static class ArrayConversion {
    public static T[,] Convert1Dto2D<T>(T[] array, int width, int height) {
        T[,] nArr = new T[width, height];
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                // For width 3, cell (1,2) reads flat index 2*3+1 = 7.
                nArr[x,y] = array[y*width+x];
            }
        }

        return nArr;
    }
    
    public static T[] Convert2Dto1D<T>(T[,] array, int width, int height) {
        T[] nArr = new T[width*height];
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                nArr[y*width+x] = array[x,y];
            }
        }

        return nArr;
    }
}
