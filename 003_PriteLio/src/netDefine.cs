using UnityEngine;

/*
 * Implements 
 * Network Model define Class
 */


public class netDefine
{
    
};
