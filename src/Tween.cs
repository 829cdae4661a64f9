/*
 * Static easing curves that map progress x to an eased value. Every function except impulse and
 * expPulse first clamps x, below 0 to 0 and above 1 to 1. The inOut variants split at x = 0.5,
 * where each gives 0.5.
 */
using System;

using UnityEngine;

public class Tween {
    public Tween() {}
 
    public static float linear(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return x;
    }
    public static float inPow(float x, float p) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return Mathf.Pow(x, p);
    }
    public static float outPow(float x, float p) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        // q is -1 for even p and 1 for odd p, so the curve ends at 1. With p = 2 it is 1 - (x-1)²,
        // so x = 0.5 gives 0.75. With p = 3 it is (x-1)³ + 1, so x = 0.5 gives 0.875.
        int q = (p % 2 == 0 ? -1 : 1);

        return q * (Mathf.Pow(x - 1, p) + q);
    }
    public static float inOutPow(float x, float p) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }
    
        // Doubling maps x onto 0..2, and the first half reuses inPow halved. For p = 2 at x =
        // 0.75, the second branch gives 1 - (1.5-2)²/2 = 0.875.
        x *= 2;
        if (x < 1) {
            return inPow(x, p) / 2;
        }
    
        int q = (p % 2 == 0 ? -1 : 1);
    
        return (q / 2f) * (Mathf.Pow(x - 2, p) + q * 2);
    }
    public static float inSin(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return -Mathf.Cos(x * ((float)Math.PI / 2)) + 1;
    }
    public static float outSin(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return Mathf.Sin(x * ((float)Math.PI / 2));
    }
    public static float inOutSin(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return -0.5f * (Mathf.Cos((float)Math.PI * x) - 1);
    }
    public static float inExp(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }
    
        // Reaches 1 at x = 1. At x = 0.5 it gives 2^-5 = 0.03125, and at x = 0 it gives 2^-10
        // rather than exactly 0.
        return Mathf.Pow(2, 10 * (x - 1));
    }
    public static float outExp(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return -Mathf.Pow(2, -10 * x) + 1;
    }
    public static float inOutExp(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return x < 0.5 ? 0.5f * Mathf.Pow(2, 10 * (2 * x - 1)) : 0.5f * (-Mathf.Pow(2, 10 * (-2 * x + 1)) + 2);
    }
    public static float inCirc(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return -(Mathf.Sqrt(1 - x * x) - 1);
    }
    public static float outCirc(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return Mathf.Sqrt(1 - (x - 1) * (x - 1));
    }
    public static float inOutCirc(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return x < 0.5 ? -0.5f * (Mathf.Sqrt(1 - (2 * x) * (2 * x)) - 1) : 0.5f * (Mathf.Sqrt(1 - (2 * x - 2) * (2 * x - 2)) + 1);
    }
    public static float rebound(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }
    
        // Four upward parabolas share the factor 7.5625, which is 2.75 squared. Each segment
        // reaches exactly 1 at its edges and dips to 0.75, 0.9375 or 0.984375 at its centre.
        if (x < (1 / 2.75f)) {
            return 7.5625f * x * x;
        } else
        if (x < (2 / 2.75f)) {
            // x -= c runs before the second x is read, so the shifted value is squared. At the
            // segment edge, (0.5/2.75)² × 7.5625 adds 0.25 to 0.75.
            return 7.5625f * (x -= (1.5f / 2.75f)) * x + 0.75f;
        } else
        if (x < (2.5 / 2.75f)) {
            return 7.5625f * (x -= (2.25f / 2.75f)) * x + 0.9375f;
        } else {
            return 7.5625f * (x -= (2.625f / 2.75f)) * x + 0.984375f;
        }
    }
    public static float inBack(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        // Dips below zero before rising: x = 0.5 gives about -0.088. outBack mirrors this with a
        // rise above 1.
        return x * x * (2.70158f * x - 1.70158f);
    }
    public static float outBack(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        return (x - 1) * (x - 1) * (2.70158f * (x - 1) + 1.70158f) + 1;
    }
    public static float inOutBack(float x) {
        if (x < 0) {
            return 0;
        } else
        if (x > 1) {
            return 1;
        }

        // 7.1898 is twice 3.5949, so both branches give 0.5 at x = 0.5.
        return x < 0.5 ? 0.5f * (4.0f * x * x * (7.1898f * x - 2.5949f)) : 0.5f * ((2.0f * x - 2.0f) * (2.0f * x - 2.0f) * (3.5949f * (2.0f * x - 2.0f) + 2.5949f) + 2.0f);
    }
    public static float impulse(float x, float k) {
        // Unclamped. h·e^(1-h) peaks at 1 when h = 1, that is at x = 1/k.
        float h = k * x;

        return h * Mathf.Exp(1.0f - h);
    }
    public static float expPulse(float x, float k, float n) {
        // Unclamped. Returns 1 at x = 0 and decays toward 0 as x grows past 0, for positive k and
        // n.
        return Mathf.Exp(-k * Mathf.Pow(x, n));
    }
}
