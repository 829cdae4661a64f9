/*
 * Measures elapsed game time against Unity's Time.time, with pause and resume, plus polling
 * helpers that are called every frame for repeating, one-shot, cooldown and hold-open checks. A
 * zero timeSnapshot means the timer is not running, and timeBuffer keeps the time banked by pause.
 * The control methods return elapsedTime, and their bool overloads act only when the flag is true.
 */
using UnityEngine;

public class Timer {
    private float timeSnapshot;
    private float timeBuffer;

    public Timer() {}

    public float start() {
        if (!isRunning()) {
            timeSnapshot = Time.time;
        }

        return elapsedTime;
    }

    public float start(bool activate) {
        if (activate && !isRunning()) {
            timeSnapshot = Time.time;
        }

        return elapsedTime;
    }

    public float pause() {
        timeBuffer = elapsedTime;
        timeSnapshot = 0;

        return elapsedTime;
    }

    public float pause(bool activate) {
        if (activate) {
            timeBuffer = elapsedTime;
            timeSnapshot = 0;
        }

        return elapsedTime;
    }

    public float stop() {
        timeBuffer = 0;
        timeSnapshot = 0;

        return elapsedTime;
    }

    public float stop(bool activate) {
        if (activate) {
            timeBuffer = 0;
            timeSnapshot = 0;
        }

        return elapsedTime;
    }

    public float restart() {
        stop();
        start();

        return elapsedTime;
    }

    public float restart(bool activate) {
        if (activate) {
            stop();
            start();
        }

        return elapsedTime;
    }

    public bool isRunning() {
        return !(timeSnapshot == 0);
    }

    public float elapsedTime {
        // Adds banked time to the current run: paused at 3s and restarted at Time.time 20, at 21.5
        // this reads 3 + 1.5 = 4.5.
        get { return timeBuffer + (isRunning() ? Time.time - timeSnapshot : 0); }
    }

    public bool loop(float time) {
        if (!isRunning()) {
            start();
        }
        if (elapsedTime >= time) {
            // Restarts from now rather than from the deadline, so any overshoot is dropped each
            // period.
            restart();

            return true;
        }

        return false;
    }

    public bool once(float time) {
        // This is zero only before the first start or after stop. Because firing pauses with
        // elapsed at or past time, it fires once until stop is called.
        if (elapsedTime == 0) {
            start();
        }
        if (isRunning() && elapsedTime >= time) {
            pause();

            return true;
        }

        return false;
    }

    public bool cooldown(bool activate, float time) {
        if (activate && !isRunning()) {
            start();

            return false;
        }
        // Returns true and resets once activate is released after time has passed. While activate
        // is still held past time, the final return gives true without stopping.
        if (isRunning() && elapsedTime >= time && !activate) {
            stop();

            return true;
        }

        return (elapsedTime <= 0 || elapsedTime >= time);
    }

    public bool extend(bool activate, float time) {
        if (activate) {
            restart();
        }

        return (activate || (isRunning() && elapsedTime < time));
    }
}
