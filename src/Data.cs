/*
 * Serializable save record that GameHandler writes as JSON, holding the reached level and a shift
 * count for each shape.
 */
using System;

[Serializable]
public class Data {
    public int level = 1;
    public int squareShifts = 0;
    public int rectangleShifts = 0;
    public int triangleShifts = 0;
    public int circleShifts = 0;
}
