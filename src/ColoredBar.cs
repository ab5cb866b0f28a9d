using UnityEngine;

public class ColoredBar : MonoBehaviour
{
    private Animator _animator;
    private float _blend;
    private bool _dismiss;
    public bool startEnabled;

    public void Launch()
    {
        _animator.speed = 1;
    }

    public void Dismiss()
    {
        _dismiss = true;
    }

    // Start is called before the first frame update
    private void Start()
    {
        _animator = GetComponent<Animator>();
        // The Animator stays frozen until Launch unless startEnabled is set.
        _animator.speed = startEnabled ? 1 : 0;
    }

    // Update is called once per frame
    private void Update()
    {
        // After Dismiss, Blend rises from 0 to 1 over about one second and is clamped at 1.
        if (_dismiss && _blend < 1) _blend += Time.deltaTime;
        if (_blend > 1) _blend = 1;
        _animator.SetFloat("Blend", _blend);
    }
}
