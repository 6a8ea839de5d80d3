/*
 * Each modifier holds one value that SetValue stores and GetModifier returns, the type's default
 * until set; subclasses only fix the value type.
 */
using System;
using System.Collections.Generic;

public abstract class TurretsParameterModifier<T>
{
    private T value;

    public T GetModifier() => value;
    
    public void SetValue(T value) => this.value = value;
}

public class TurretsRotationSpeedModifier : TurretsParameterModifier<float>
{
}

public class TurretsDamageModifier : TurretsParameterModifier<float>
{
}

public class TurretLayersModifier : TurretsParameterModifier<List<Type>>
{
    
}
