/*
 * Animates a scrolling highlight on a UITexture through shader properties. In each period _CanFlow
 * is on while _ScrollU sweeps from 0 to -1 over cycleTime seconds, then off for interval seconds,
 * and then the timer resets. The values are written to the draw call's dynamic material, so
 * nothing changes until NGUI has built the draw call.
 */
using UnityEngine;

public class FlowLightEffect : MonoBehaviour {

    public Material mat;

    UITexture tex;

    float time = 0;
    public float interval = 1;
    public float cycleTime = 0.5f;

    void Start() {
        tex = GetComponent<UITexture>();
        if(mat) {
            tex.material = mat;
        }
    }

	// Update is called once per frame
	void FixedUpdate () {
        // Inside FixedUpdate, Time.deltaTime returns the fixed time step.
        time += Time.deltaTime;
        // With cycleTime 0.5 and interval 1: from 0 to 0.5 it flows with u = time / 0.5, between
        // 0.5 and 1.5 it is off, and at 1.5 or later the timer restarts at 0.
        if(time > cycleTime && time < cycleTime + interval) {
            SetUV(false, 0, 0);
        } else if(time >= cycleTime + interval) {
            time = 0;
            SetUV(false, 0, 0);
        } else {
            SetUV(true, time / cycleTime, 0);
        }
	}

    void SetUV(bool canFlow, float u, float v) {
        // drawCall is null until NGUI has created it, so early frames are skipped.
        if(tex.drawCall) {
            if(!canFlow) {
                tex.drawCall.dynamicMaterial.SetFloat("_CanFlow", 0);
            } else {
                tex.drawCall.dynamicMaterial.SetFloat("_CanFlow", 1);
                tex.drawCall.dynamicMaterial.SetFloat("_ScrollU", -u);
                tex.drawCall.dynamicMaterial.SetFloat("_ScrollV", v);
            }
        }
    }
}
