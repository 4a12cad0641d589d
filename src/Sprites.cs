/*
 * Maps the two bar colors to fixed 2D coordinates. The Red and Blue properties return the same
 * values getColor gives, and any other enum value yields zero.
 */
using UnityEngine;

public static class Sprites {
  public static Vector2 getColor(Color color) {
    switch(color) {
      case Color.Red:
        return new Vector2(0.25f, 0.75f);
      case Color.Blue:
        return new Vector2(0.75f, 0.75f);
    }
    return new Vector2(0.0f, 0.0f);
  }
  public static Vector2 Red {
    get {
      return new Vector2(0.25f, 0.75f);
    }
  }
  public static Vector2 Blue {
    get {
      return new Vector2(0.75f, 0.75f);
    }
  }

  public enum Color {
    Red,
    Blue
  }
}
