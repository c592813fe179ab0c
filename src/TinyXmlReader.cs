using UnityEngine;



/// <summary>
/// Forward-only tag scanner. Everything between &lt; and &gt; becomes tagName, attributes included.
/// </summary>
public class TinyXmlReader  {
#region variables
    /// <summary>
    /// Index position
    /// </summary>
	private int idx = 0;
    /// <summary>
    /// Define if we are opening or closing tag
    /// </summary>
	public bool isOpeningTag = false;
    /// <summary>
    /// Current XML Doc
    /// </summary>
	private string xmlString = string.Empty;
    /// <summary>
    /// Element Tag name 
    /// </summary>
	public string tagName = string.Empty;
    /// <summary>
    /// Content of node
    /// </summary>
	public string content = string.Empty;


#endregion

#region methods 

    public TinyXmlReader(string newXmlString)
    {
		xmlString = newXmlString;
	}

    /// <summary>
    /// Basic Read all items
    /// </summary>
    public bool Read()
    {
        //find the opening <
        idx = xmlString.IndexOf("<", idx);
        if (idx == -1)
        {
            return false;
        }

		//skip the found '<'
	    idx++;

        //read tag till the >
        int posClose = xmlString.IndexOf(">", idx);
        if (posClose == -1)
        {
            return false;
        }
        tagName = xmlString.Substring(idx, posClose - idx);
        // idx stays on the '>' so the next search starts inside this tag's content.
        idx = posClose;

        //if this is a closing tag - we need to know for later
        if (tagName.StartsWith("/"))
        {
            // Closing tags leave content as the previous opening tag set it.
            isOpeningTag = false;
            tagName = tagName.Remove(0, 1);
        }
        else
        {
            isOpeningTag = true;
        }

        if (isOpeningTag)
        {
            //find content till we reach a <
            int nextStart = xmlString.IndexOf("<", idx);
            if (nextStart == -1)
            {
                    // A last opening tag with no later '<' ends reading with false.
                    return false;
            }

            // Text after '>' up to the next '<', trimmed. "<Major> 1 </Major>" gives "1".
            content = xmlString.Substring(idx+1, nextStart - idx-1);
            content = content.Trim();
        }

        return true;
    }

    public bool Read(string endingTag)
    {
        bool res = Read();
        // False on the closing tag of endingTag, so a Read loop stops at that element's end.
        if (tagName == endingTag && isOpeningTag == false)
        {
            res = false;
        }
        return res;
        
    }

#endregion 
}
