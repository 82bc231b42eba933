/*
 * Keeps the current integer weight, the slider and the label in sync. ChangeWeight also forwards
 * the value to StageEdditorManager, while UpdateWeight only updates this UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeightManager : MonoBehaviour {
  public static WeightManager Instance;

  public int CurrentWeight = 1;

  [SerializeField] private Text weightText;
  [SerializeField] private Slider weightSlider;

  void Awake() {
    Instance = this;
  }

  public void UpdateWeight(float weight) {
    // The cast truncates, so 2.7 becomes 2 before it reaches the slider and the label.
    CurrentWeight = (int)weight;
    weightSlider.value = CurrentWeight;
    weightText.text = CurrentWeight + string.Empty;
  }

  public void ChangeWeight( float weight ) {
    UpdateWeight( weight );
    StageEdditorManager.Instance.ChangeWeight( (int)weight );
  }
}
