/*
 * Picks the race weather once at Start. Roughly 30% of runs are cloudy, with the cloudy skybox
 * plus snow and linear fog on devices above the lower performance tiers. The rest are sunny, with
 * the sunny skybox and no fog.
 */
using UnityEngine;

public class WeatherSystem : MonoBehaviour
{
    public Weather weather;
    private Transform skybox;

    public enum Weather
    {
        Sunny = 0,
        Cloudy = 1
    }

    //weather prefab path
    private string snowEffectPrefabPath = "Effects/SnowEffect";

    void Start()
    {
        // Relies on MainSceneContainer.Instance.racetrackManager being set. If there is no skybox
        // child, the material step is skipped.
        skybox = MainSceneContainer.Instance.racetrackManager.transform.Find("skybox");
        InitWeather();
    }

    private void InitWeather()
    {
        float ranV = Random.Range(0.0f, 1.0f);
        Weather w = Weather.Sunny;
        // A roll below 0.3 gives cloudy; for example, 0.25 is cloudy and 0.3 is sunny.
        if (ranV < 0.3f)
        {
            w = Weather.Cloudy;
        }

        if (w == Weather.Cloudy)
        {
            if (skybox)
            {
                skybox.gameObject.AddComponent<MeshRenderer>().material = Resources.Load("Models/Racetrack/SkyboxMat/mat_skybox_cloudy") as Material;
            }
            if (PerformManager.IsLowPerform() || PerformManager.IsWorstPerform() || PerformManager.IsUnderMiddlePerform())
            {
                RenderSettings.fog = false;
                return;
            }

            GameObject snowEffect = Instantiate(Resources.Load(snowEffectPrefabPath)) as GameObject;
            if (snowEffect)
            {
                snowEffect.transform.position = Vector3.zero;

                // Fog is enabled only when the snow prefab loads. Linear mode fades between the 1
                // and 700 distances; fogDensity only affects the exponential modes.
                RenderSettings.fog = true;
                RenderSettings.fogColor = new Color(0.38f, 0.47f, 0.57f);
                RenderSettings.fogMode = FogMode.Linear;
                RenderSettings.fogDensity = 0.01f;
                RenderSettings.fogStartDistance = 1f;
                RenderSettings.fogEndDistance = 700f;
            }
        }
        else
        {
            RenderSettings.fog = false;
            if (skybox)
            {
                skybox.gameObject.AddComponent<MeshRenderer>().material = Resources.Load("Models/Racetrack/SkyboxMat/mat_skybox_sunny") as Material;
            }
        }
    }
}
