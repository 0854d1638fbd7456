/*
 * Holds a named tree node with untyped payload slots and a child list whose setters only append.
 */
using System.Collections.Generic;

public sealed class TreeNode
{
    public System.Object Tag;

               public string text {get;set;}
               public string Name { get;set;}
               public System.Object Value { get;set;}
               public System.Object Extra { get;set;}
               public System.Object Metadata { get;set;}
               public byte[] Data { get;set;}
               /// <summary>
               /// Starts at -1 until code assigns an index.
               /// </summary>
               public long Index = -1;
               List<TreeNode> _children = new List<TreeNode>();
               public List<TreeNode> Children { 
                   get { return _children;} 
                   // Appends each non-null element of the given list to the existing children
                   // instead of replacing them; a null list is ignored.
                   set { 
                       if(value != null){ 
                          foreach(TreeNode el in value)
                               if(el != null)
                                   _children.Add(el); 
                   } } 
               }
               /// <summary>
               /// Write-only: assigning a node appends it, and null is ignored.
               /// </summary>
               public TreeNode Child { set { if(value != null) _children.Add(value); } }
}
