/*
 * Integer 2D point, serializable so Unity can save and show it in the Inspector, with arithmetic
 * and equality. Operators receive Point2 by value and return the changed copy, so the operands
 * stay untouched. Vector2 components are truncated toward zero, so (1,1) plus (2.7,-0.5) gives
 * (3,1).
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public struct Point2 {
    public int x, y;

    public Point2(int x, int y) { this.x = x; this.y = y; }

    public static Point2 operator+(Point2 a, Point2 b) { a.x += b.x; a.y += b.y; return a; }
    public static Point2 operator+(Point2 a, Vector2 b) { a.x += (int)b.x; a.y += (int)b.y; return a; }

    public static Point2 operator-(Point2 a, Point2 b) { a.x -= b.x; a.y -= b.y; return a; }
    public static Point2 operator-(Point2 a, Vector2 b) { a.x -= (int)b.x; a.y -= (int)b.y; return a; }

    public static Point2 operator*(Point2 a, int b) { a.x *= b; a.y *= b; return a; }

    public static bool operator==(Point2 a, Point2 b) {
        return (a.x == b.x && a.y == b.y);
    }

    public static bool operator!=(Point2 a, Point2 b) {
        return (a.x != b.x || a.y != b.y);
    }
    
    public override bool Equals( object obj ) {
        if( obj == null )
            return false;
        
        if( obj is Point2 ) {
            // Compares the coordinates, not the hash codes, which distinct points can share.
            if(Equals((Point2)obj))
                return true;
        } 
        
        return false;
    }
    
    public bool Equals( Point2 p ) {
        if(x == p.x && y == p.y)
            return true;
        else
            return false;
    }
    
    public override int GetHashCode() {
        // Example: (3,2) hashes to 20003; equal points always give equal hashes, as Dictionary and
        // HashSet require.
        return x + (y * 10000);
    }

    /// <summary>
    /// Formats as "(x, y)", for example "(3, -2)".
    /// </summary>
    public override string  ToString () {
        StringBuilder SB = new StringBuilder(32);
        SB.Append("(");
        SB.Append(x);
        SB.Append(", ");
        SB.Append(y);
        SB.Append(")");
        return SB.ToString();
    }
}
