/*
 * Keeps a base value ("orgin") apart from an offset applied on top of it, so that a value edited
 * from outside can be folded back into the base. The caller hands in an offset with ReadNewOffset,
 * computes the result with GetNew and records it with WriteNew, which stores the written value and
 * the offset it implies. Later, CheckExternChange compares the current value with that recorded
 * value; if they differ, it recomputes orgin by removing the recorded offset. The float variant
 * combines offsets by multiplying or adding, while the Vector2 variant only adds and has a UI
 * layout mode where the current value replaces orgin directly.
 */
using UnityEngine;

[System.Serializable]
public class ChangeChecker_Float
{
    /// <summary>
    /// Sentinel meaning "not set yet"; each check against it is an exact float comparison.
    /// </summary>
    const float invalidNumber = -1721.1234f;
    public bool serializationLock = false;

    [SerializeField]
    float orgin;

    [SerializeField]
    bool multiply;

    /// <summary>
    /// Last value passed to WriteNew, the offset that value implied, and the offset pending for
    /// GetNew; all three start unset, so CheckExternChange does nothing until WriteNew has run.
    /// </summary>
    float lastWritenOffseted = invalidNumber;
    float lastWritenOffset = invalidNumber;
    float offsetToUpdate = invalidNumber;
    
    public ChangeChecker_Float(float orgin, bool multiply)
    {
        this.orgin = orgin;
        this.multiply = multiply;
    }

    /// <summary>
    /// Clears all tracking, so the next CheckExternChange is a no-op until another WriteNew; the
    /// duplication variant below keeps the last written value.
    /// </summary>
    public void MarkSerialization()
    {
        lastWritenOffseted = ChangeChecker_Float.invalidNumber;
        lastWritenOffset = ChangeChecker_Float.invalidNumber;
        offsetToUpdate = ChangeChecker_Float.invalidNumber;
    }

    public void MarkDuplication()
    {
        lastWritenOffset = ChangeChecker_Float.invalidNumber;
        offsetToUpdate = ChangeChecker_Float.invalidNumber;
    }

	
    // Auto correct value.
	public void CheckExternChange(float currrent, bool editMode)
    {
        // Corrections happen only in edit mode and only after WriteNew has recorded both the
        // written value and its offset.
        if (editMode && lastWritenOffseted != invalidNumber && lastWritenOffset != invalidNumber)
        {
            if (multiply)
            {
                // Example: orgin 2, WriteNew(6) records offset 3; if the field now reads 9, orgin
                // becomes 9 / 3 = 3. A zero offset is skipped to avoid dividing by it.
                if (currrent != lastWritenOffseted && lastWritenOffset != 0)
                {
                    orgin = currrent / lastWritenOffset;
                }
            }
            else
            {
                if (currrent != lastWritenOffseted && lastWritenOffset != invalidNumber)
                {
                    // Example: orgin 2, WriteNew(5) records offset 3; a current value of 8 makes
                    // orgin 5.
                    orgin = currrent - lastWritenOffset;
                }
            }
        }
	}

    public void ReadNewOffset(float offset)
    {
        offsetToUpdate = offset;
    }

    public float ReadOrgin()
    {
        return orgin;
    }

    public float GetNew()
    {
        // With no pending offset, the base is returned as is.
        if (offsetToUpdate != invalidNumber)
        {
            if (multiply)
            {
                return orgin * offsetToUpdate;
            }
            else
            {
                return orgin + offsetToUpdate;
            }
        }
        else
        {
            return orgin;
        }
    }

    public Vector2 GetNewVec2()
    {
        float val = GetNew();
        return new Vector2(val, val);
    }

    public Vector3 GetNewVec3()
    {
        float val = GetNew();
        return new Vector3(val, val, val);
    }

    public void WriteNew(float newValue)
    {
        lastWritenOffseted = newValue;

        // New one is written, now track difference so editor update will work.
        if (multiply)
        {
            // With a zero base, no ratio can be formed, so lastWritenOffset keeps its previous
            // value, which may still be the sentinel.
            if (orgin != 0)
            {
                lastWritenOffset = newValue / orgin;
            }
        }
        else
        {
            lastWritenOffset = newValue - orgin;
        }
    }

    public void WriteOrgin(float orgin)
    {
        this.orgin = orgin;
    }

}


[System.Serializable]
public class ChangeChecker_Vector2
{
    public bool serializationLock = false;

    Vector2 invalidNumber = new Vector2(-1721.1234f, 1721.1234f);



    [SerializeField]
    Vector2 orgin = Vector2.zero;

    Vector2 lastWritenOffseted = new Vector2(-1721.1234f, 1721.1234f);
    Vector2 lastWritenOffset = new Vector2(-1721.1234f, 1721.1234f);
    Vector2 offsetToUpdate = new Vector2(-1721.1234f, 1721.1234f);

    public void MarkSerialization()
    {
        lastWritenOffseted = invalidNumber;
        lastWritenOffset = invalidNumber;
        offsetToUpdate = invalidNumber;
    }

    public void MarkDuplication()
    {
        lastWritenOffset = invalidNumber;
        offsetToUpdate = invalidNumber;
    }

	
    // Auto correct value.
	public void CheckExternChange(Vector2 currrent, bool isUiLayout, bool editoMode)
    {
        // In a layout, any difference from the last written value is taken as the new base, with
        // no offset removed and no edit-mode check.
        if (isUiLayout)
        {
            if (currrent != lastWritenOffseted)
            {
                orgin = currrent;
            }
        }
        else
        {
            // Outside a layout, this behaves like the additive float case: the recorded offset is
            // subtracted from the current value.
            if (editoMode && currrent != lastWritenOffseted && lastWritenOffset != invalidNumber)
            {
                orgin = currrent - lastWritenOffset;
            }
        }
	}

    public void WriteOrgin(Vector2 orgin)
    {
        this.orgin = orgin;
    }

    public void ReadNewOffset(Vector2 offset)
    {
        offsetToUpdate = offset;
    }

    public Vector2 ReadOrgin()
    {
        return orgin;
    }

    public Vector2 GetNew()
    {
        if (offsetToUpdate != invalidNumber)
        {
            return orgin + offsetToUpdate;
        }
        else
        {
            return orgin;
        }
    }

    public void WriteNew(Vector2 newValue)
    {
        lastWritenOffseted = newValue;
        // Unlike the multiplying float case, the offset here is always recomputed.
        lastWritenOffset = (newValue - orgin);

    }
}
