using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Компонент для создания outline эффекта на UI-объекте с помощью шейдера "UI/Outline".
/// Функции: анимация пульсации, всплеск толщины, восстановление исходного материала при отключении.
/// Работает в редакторе (ExecuteInEditMode) для превью параметров.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class UIOutline : MonoBehaviour
{
    [Header("Base")]
    // Публичные параметры для Inspector
    [Tooltip("Базовый цвет обводки")]
    public Color outlineColor = Color.white; // базовый цвет обводки
    [Tooltip("Базовая толщина обводки")]
    [Range(0f, 10f)] public float outlineWidth = 1f; // базовая толщина обводки

    [Header("Pulse")]
    [Tooltip("Включить пульсацию обводки")]
    public bool pulseEnabled = true; // включить пульсацию
    [Tooltip("Скорость пульсации")]
    [Range(0.1f, 20f)] public float pulseSpeed = 2f; // скорость пульсации
    [Tooltip("Добавочная толщина в пике пульса")]
    [Range(0f, 10f)]  public float pulseWidthAmplitude = 1f; // добавочная толщина в пике
    [Tooltip("Цвет, к которому уходит пульс")]
    public Color pulseColor = new Color(0.5f, 1f, 1f, 1f); // цвет, к которому уходит пульс
    [Tooltip("Сила смешивания цвета в пульсе")]
    [Range(0f, 1f)]   public float pulseColorBlend = 0.35f;

    [Header("Burst")]
    [Tooltip("Дополнительная толщина для краткого всплеска")]
    [Range(0f, 20f)]  public float burstExtraWidth = 2.5f; // доп. толщина при всплеске
    [Tooltip("Длительность всплеска (сек)")]
    [Range(0.01f, 1f)] public float burstDuration = 0.2f; // длительность всплеска
    [Tooltip("Показывать анимацию в редакторе")]
    public bool previewInEditMode = false; // показывать анимацию в редакторе

    private Image    _image;
    private Material _instantiatedMaterial; // наш экземпляр материала (чтобы не трогать shared)
    private Material _previousMaterial;     // сохраняем, чтобы вернуть в OnDisable
    private float    _burstTimer;

    // ID свойств шейдера (статические, создаются один раз)
    private static readonly int OutlineColorId = Shader.PropertyToID("_OutlineColor");
    private static readonly int OutlineWidthId = Shader.PropertyToID("_OutlineWidth");

    // Кэшированные значения последнего применения (для дросселирования записи в материал)
    private Color _lastAppliedColor = new Color(-1, -1, -1, -1);
    private float _lastAppliedWidth = -1f;

    private void OnEnable()
    {
        // Вызывается при включении компонента.
        // Получаем Image компонент и создаём материал с шейдером UI/Outline.
        _image = GetComponent<Image>();
        // Taken before CreateMaterial replaces it, so OnDisable can put it back.
        _previousMaterial = (_image != null) ? _image.material : null;
        CreateMaterial();
    }

    private void OnDisable()
    {
        // Вызывается при выключении компонента.
        // Очищаем материал и восстанавливаем оригинальный.
        if (_instantiatedMaterial != null)
        {
            // Destroy работает только в play mode, DestroyImmediate - только в Editor.
            if (Application.isPlaying)
                Destroy(_instantiatedMaterial);
            else
                DestroyImmediate(_instantiatedMaterial);
            _instantiatedMaterial = null;
        }

        if (_image != null)
        {
            // Восстанавливаем старый материал, чтобы не сломать UI.
            _image.material = _previousMaterial;
        }

        _previousMaterial = null;
    }

    /// <summary>
    /// Only lower bounds are enforced. burstDuration ≥ 0.01 keeps the division in
    /// ComputeCurrentWidth away from zero.
    /// </summary>
    private void OnValidate()
    {
        // OnValidate вызывается при изменении в Inspector.
        // Ограничиваем значения параметров и обновляем материал.

        if (_image == null)
            _image = GetComponent<Image>();

        // Сохраняем параметры в допустимых диапазонах
        outlineWidth = Mathf.Max(0f, outlineWidth);
        pulseSpeed = Mathf.Max(0.1f, pulseSpeed);
        pulseWidthAmplitude = Mathf.Max(0f, pulseWidthAmplitude);
        pulseColorBlend = Mathf.Clamp01(pulseColorBlend);
        burstExtraWidth = Mathf.Max(0f, burstExtraWidth);
        burstDuration = Mathf.Max(0.01f, burstDuration);

        // Если материал уже существует, сразу применяем изменения
        if (_instantiatedMaterial != null)
        {
            ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: false);
        }
        else if (Application.isEditor && _image != null && _image.material != null && _image.material.shader.name == "UI/Outline" && _image.material.hideFlags == HideFlags.HideAndDontSave)
        {
            // В Editor: если материал уже был создан, используем его
            _instantiatedMaterial = _image.material;
            ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: false);
        }
    }

    private void Update()
    {
        // Обновляем состояние каждый кадр.
        // Вычисляем текущие цвет и толщину (с учетом пульса и всплеска)
        // и применяем их к материалу (с дросселированием).

        if (_instantiatedMaterial == null)
            return;

        // В Editor таймер всплеска не обновляется, если previewInEditMode выключен
        bool shouldUpdateInEditor = Application.isPlaying || previewInEditMode;
        // Without preview in the editor, the burst timer stays frozen, but colour and width are
        // still recomputed from the current time.
        if (!shouldUpdateInEditor)
        {
            ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: false);
            return;
        }

        // В play mode таймер идёт по unscaledDeltaTime, в Editor - по deltaTime
        if (_burstTimer > 0f)
            _burstTimer -= GetDeltaTime();

        ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: false);
    }

    /// <summary>
    /// If the shader is missing, the Image keeps its material and every later ApplyOutline call
    /// returns early.
    /// </summary>
    private void CreateMaterial()
    {
        // Создает новый материал с шейдером "UI/Outline" и назначает его Image компоненту.
        if (_image == null)
            return;

        Shader outlineShader = Shader.Find("UI/Outline");
        if (outlineShader == null)
        {
            Debug.LogWarning("Shader 'UI/Outline' not found. Make sure the shader is included in the project.");
            return;
        }

        // Если материал уже был создан, удаляем его
        if (_instantiatedMaterial != null)
        {
            // Hidden, unsaved materials are not cleaned up with the scene, so the old one is
            // destroyed before being replaced.
            if (Application.isPlaying)
                Destroy(_instantiatedMaterial);
            else
                DestroyImmediate(_instantiatedMaterial);
        }

        _instantiatedMaterial = new Material(outlineShader);
        // Устанавливаем флаги: материал скрыт и не сохраняется в сцене
        _instantiatedMaterial.hideFlags = HideFlags.HideAndDontSave;
        _image.material = _instantiatedMaterial;

        // Применяем текущие значения outline
        ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: true);
    }

    private float GetDeltaTime()
    {
        // Возвращает deltaTime для обновления анимации.
        // В play mode - unscaledDeltaTime, в Editor - deltaTime.
        return Application.isPlaying ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    /// <summary>
    /// Unscaled time keeps the pulse moving when Time.timeScale is 0.
    /// </summary>
    private float GetTimeValue()
    {
        // Возвращает текущее время для вычисления фаз пульсации.
        // В play mode - unscaledTime, в Editor - realtimeSinceStartup.
        return Application.isPlaying ? Time.unscaledTime : Time.realtimeSinceStartup;
    }

    private Color ComputeCurrentColor()
    {
        // Вычисляет текущий цвет обводки с учетом пульсации.
        if (!pulseEnabled)
            return outlineColor;

        // Вычисляем фазу пульсации (0 до 1)
        float phase = (Mathf.Sin(GetTimeValue() * pulseSpeed) + 1f) * 0.5f;
        // Смешиваем базовый цвет с цветом пульса
        return Color.Lerp(outlineColor, pulseColor, phase * pulseColorBlend);
    }

    private float ComputeCurrentWidth()
    {
        // Вычисляет текущую толщину обводки с учетом пульсации и всплеска.
        float currentWidth = outlineWidth;

        // Добавляем пульсацию, если включена
        if (pulseEnabled)
        {
            float phase = (Mathf.Sin(GetTimeValue() * pulseSpeed) + 1f) * 0.5f;
            // Example: width 1 and amplitude 1 oscillate between 1 and 2.
            currentWidth += phase * pulseWidthAmplitude;
        }

        // Добавляем доп. толщину во время всплеска
        if (_burstTimer > 0f)
        {
            // Decays linearly. With duration 0.2 and extra 2.5, a timer of 0.1 adds 1.25. Clamp01
            // caps the factor at 1 if burstDuration was lowered during a burst.
            float burst = Mathf.Clamp01(_burstTimer / burstDuration);
            currentWidth += burstExtraWidth * burst;
        }

        return Mathf.Max(0f, currentWidth);
    }

    private void ApplyOutline(Color color, float width, bool force = false)
    {
        // Применяет цвет и толщину к материалу (с дросселированием).
        // Не пишет значения в материал, если они не изменились (если force=false).
        if (_instantiatedMaterial == null)
            return;

        // Дросселирование: не пишем, если значения не менялись
        if (!force && _lastAppliedColor.Equals(color) && Mathf.Abs(_lastAppliedWidth - width) < 0.0001f)
            return;

        _instantiatedMaterial.SetColor(OutlineColorId, color);
        _instantiatedMaterial.SetFloat(OutlineWidthId, width);
        _lastAppliedColor = color;
        _lastAppliedWidth = width;
    }

    // Публичный API для внешнего управления outline

    public void SetOutline(Color color, float width)
    {
        // Устанавливает цвет и толщину базового состояния (не влияет ни на пульсацию, ни на всплеск).
        outlineColor = color;
        outlineWidth = Mathf.Max(0f, width);
        // Forced, so the write happens even when the cached values match.
        ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: true);
    }

    public void SetPulseEnabled(bool isEnabled)
    {
        // Включает или выключает пульсацию.
        pulseEnabled = isEnabled;
        ApplyOutline(ComputeCurrentColor(), ComputeCurrentWidth(), force: true);
    }

    public void TriggerBurst()
    {
        // Запускает всплеск (временное увеличение толщины) для текущего объекта.
        _burstTimer = Mathf.Max(_burstTimer, burstDuration);
    }
}
