/*
 * Serializable pair of aircraft and livery integers, set by its constructor.
 */
using UnityEngine;

[System.Serializable]
class LiveryList {
    public int aircraft;
    public int livery;

    public LiveryList(int acf, int lvr) {
        aircraft = acf;
        this.livery = lvr;
    }
}
